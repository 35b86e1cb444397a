/*
 * Entry component for the game. Start fixes the frame rate, initializes resources, payments,
 * utilities, touch, saved data and the database, picks the download base URL, then starts the
 * scene manager at Splash. Update clears the screen, advances real time, runs the scene and then
 * NAUtil.Proc; OnGUI forwards to the scene, and OnDestroy releases what Start built.
 */
using UnityEngine;
using System;

using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

public class main : MonoBehaviour {
	
	MilaLia.SceneMng	m_scene;
	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 30;

		ResourceManager.Initialize();

		
		NAKPController.Initialize(NAKPDefine.AndroidLicenseKey);

		PrileLin.NAUtil.Init();
		PrileLin.NAUtil.Orientation( ScreenOrientation.LandscapeLeft );		// 横画面設定

		NATouch.Initialize ();
		
		PrileLin.NAFileSave.Inst().LoadInit();	// バージョン情報読み出し

		DataBase.Inst();
		
		GameState.DL_URL = "http://down.studio.example/sp/game/dl2014111501/";		// バージョンアップ用のベースURL

		// Relies on LoadInit above having run; a non-empty saved app_url replaces the built-in
		// default.
		string url = PrileLin.NAFileSave.Inst().Version().app_url;
		if (!string.IsNullOrEmpty(url) )
		{
			GameState.DL_URL = url;
		}

		NADebug.Log("dl_url:" + GameState.DL_URL);

		m_scene	= new MilaLia.SceneMng();
		m_scene.Init( MilaLia.SceneMng.emSceneNo.Splash );	// 時間計測開始後、ここからゲーム
		
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		NADebug.Log("pause:" + pauseStatus);
		// Only entering pause is forwarded; a resume (false) is just logged.
		if( pauseStatus ) {				// ポーズ状態に入った。
			GameState.SetPause( pauseStatus );
		}
	}

	void OnDestroy()
	{
		if( m_scene != null ) {
			m_scene.Release();
		}
		PrileLin.NAFileSave.Inst().Release();
		DataBase.Inst().Release();
		
		ResourceManager.Release();
	}

	// Update is called once per frame
	void Update () {
		GL.Clear( true, true, Color.black );

		NARealTime.Update();
		if( m_scene != null ) {
			m_scene.Proc();
		}

		PrileLin.NAUtil.Proc();			// シェーダー処理
	}
	
	void OnGUI()
	{
		if( m_scene != null ) {
			m_scene.Gui();
		}
	}
}
