/*
 * Loads a background and a layered character during the load phase; once the manager ends without
 * error, IsDone builds both from the loaded materials. Init only adds a back button. After the
 * fade-in, Button updates the character and the button each frame until the back press switches to
 * SceneSampleMng. Release frees the character, background, button, both file holders and the
 * manager.
 */
using UnityEngine;
using PrileLin;
using CyneVia;

namespace MilaLia
{
	// シーン雛形
	// other/samplerScene

	/// <summary>
	/// sample シーン
	/// </summary>
	public class SceneSample06 : Scene
	{
		//シーンで使用する変数はここで定義する
		NAButton 	m_button;
		NAFileMng 	m_fileMng;
		NAFile[]	m_file = new NAFile[2];
		Material[]	m_mat = new Material[2];
		ScriptBG	m_bg;
		ScriptCharaObj	m_chara;
		int		cnt = 0;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SceneSample06(SceneMng scene)
		{
			m_scene = scene;
		}
		/// <summary>
		/// 読み込み
		/// </summary>  
		public override void Load(byte count)
		{
			// Only count 0 adds files, and the Add order fixes the entry indices that IsDone reads
			// back.
			switch(count){
			case 0:
				m_fileMng = new NAFileMng();
				m_fileMng.Add("bg/bg_0001");
				m_fileMng.Add("chara/n01-c01-h01");
				m_fileMng.Add("chara/n01-c01-b01");
				m_fileMng.Add("chara/n01-c01-b01b");
				m_fileMng.Add("chara/n01-c01-h01-hair1");
				m_fileMng.Add("chara/n01-c01-h01-hair1b");
				m_fileMng.Add("chara/n01-c01-option1");
				m_fileMng.Add("subchara/n01-c99-h01");
				m_fileMng.LoadStart(false);
				break;
			}
		}
		/// <summary>
		/// 読み込み終了
		/// </summary>  
		public override bool IsDone(byte count)
		{
			m_fileMng.Proc();
			if(m_fileMng.EndFlg()){
				if(!m_fileMng.ErrorFlg()){
					// i walks the entries in Add order: 0 goes to ScriptBG.Load, 1 to FaceLoad, 2
					// to CosLoad and 3 to CheekLoad.
					int i = 0;
					m_file[0] 	= new NAFile();
					// m_file[0] holds the emotion material; m_file[1] is filled later in Init with
					// the common one.
					m_mat[0] 	= m_file[0].LoadMaterial("Texture/Common/emotion");
					m_bg = new ScriptBG();
					m_fileMng.SetSelect(i);
					m_bg.Load(m_fileMng.GetMaterial());
					i++;

					m_fileMng.SetSelect(i);
					m_chara = new ScriptCharaObj();
					m_chara.FaceLoad(m_fileMng.GetMaterial());
					m_chara.Pos(new Vector3(256,640,2));
					i++;
					m_fileMng.SetSelect(i);
					Material mat1 = m_fileMng.GetMaterial();
					m_chara.CosLoad(mat1);
					i++;
					m_fileMng.SetSelect(i);
					Material mat2 = m_fileMng.GetMaterial();
					m_chara.CheekLoad(mat2);
					i++;
					m_chara.FaceChannel(-1,0);
					// Entry 4 is selected here, but nothing is read from it.
					m_fileMng.SetSelect(i);
					i++;
					return true;
				}else{
					Debug.Log("error");
					// On a failed load, the error type is recorded, cnt counts the failure, and
					// true is still returned so the scene proceeds.
					SetErrorType(HKADefine.emErrorType.NetTexture, HKADefine.emErrorProcType.Loading);
					cnt++;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// 初期化
		/// </summary>  
		public override void Init()
		{
			m_file[1] 	= new NAFile();
			m_mat[1] 	= m_file[1].LoadMaterial("Texture/Common/common");

			m_button 	= new NAButton();
			// A repeat-type button with index 0; OnButton ignores the index and always leaves the
			// scene.
			m_button.NAButtonRepeat ("back", m_mat[1],new Vector2(88,NAUtil.ScreenHeight()-66),new Rect(518,88,168,66),new Rect(518,14,168,66),null, OnButton);
			m_button.PosZ(3);
			m_button.SetVarInt(0);
			
			m_mainFunc = FadeIn;
		}
		/// <summary>
		/// 解放
		/// </summary>
		public override void Release()
		{
			if(m_chara!=null){
				m_chara.Release();
				m_chara = null;
			}
			if(m_bg!=null){
				m_bg.Release();
				m_bg = null;
			}
			
			if(m_button!=null){
				m_button.Release();
				m_button=null;
			}
			
			for(int i=0;i<2;i++){
				if(m_file[i]!=null){
					m_file[i].Release();
					m_file[i]=null;
				}
			}
			if(m_fileMng!=null){
				m_fileMng.Release();
				m_fileMng=null;
			}
		}
		// 開始
		public void FadeIn(){
			m_fade.FadeIn(0,true);
			m_mainFunc = FadeInWait;
		}
		// 開始待ち
		public void FadeInWait(){
			if(!m_fade.EndFlg()){
				m_mainFunc = Button;
			}
		}
		// ボタン
		public void Button()
		{
			// m_chara is created only on the successful load path in IsDone.
			m_chara.Proc();
			m_button.Proc();
		}
		/// <summary>
		/// 更新
		/// </summary>
		public override void Proc()
		{
			if(m_mainFunc!=null){
				m_mainFunc();
			}	
		}
		
		void OnButton(NAButton button)
		{
			m_scene.ChangeScene(new SceneSampleMng(m_scene));
			m_mainFunc = null;
		}
	}
}
