/*
 * Loads two event files during the scene's load phase, then shows three repeating buttons after a
 * fade-in. Only the third (back) does anything, switching to SceneSampleMng. IsDone pumps the file
 * manager on each call and lets the scene proceed once it ends, logging when the manager reports
 * an error.
 */
using UnityEngine;
using PrileLin;

namespace MilaLia
{
	// シーン雛形
	// other/samplerScene

	/// <summary>
	/// sample シーン
	/// </summary>
	public class SceneSample05 : Scene
	{
		//シーンで使用する変数はここで定義する
		NAFile 		m_file;
		Material	m_mat;
		
		NAButton[] m_button;
		string[] ButtonName = new string[]{
			"up",
			"down",
			"back",
		};
		NAFileMng 	m_fileMng;
		
		Rect[] IMG_SIZE = new Rect[]{
			new Rect(0,0,1024,1024),
			new Rect(0,0+1024,1024,707),
		};		

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SceneSample05(SceneMng scene)
		{
			m_scene = scene;
		}
		/// <summary>
		/// 読み込み
		/// </summary>  
		public override void Load(byte count)
		{
			// Only load pass 0 starts work; any other count leaves the manager untouched.
			switch(count){
			case 0:
				m_fileMng = new NAFileMng();
				m_fileMng.Add("event/event_00_up");
				m_fileMng.Add("event/event_00_bottom");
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
				// Both branches return true, so a failed load still lets the scene continue to
				// Init; the only difference is the log line.
				if(!m_fileMng.ErrorFlg()){
					return true;
				}else{
					Debug.Log("error");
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
			m_file 	= new NAFile();
			m_mat 	= m_file.LoadMaterial("Texture/Common/common");

			m_button = new NAButton[ButtonName.Length];
			for(int i=0;i<m_button.Length;i++){
				m_button[i] = new NAButton ();
				// Repeat buttons stack at y = 0, 66 and 132, with OnRepeat and OnButton as
				// callbacks; the stored index matches the ButtonName position.
				m_button[i].NAButtonRepeat (ButtonName [i],m_mat,new Vector2(88,i*66),new Rect(518,88,168,66),new Rect(518,14,168,66), OnRepeat, OnButton);
				m_button[i].PosZ(2);
				m_button[i].SetVarInt(i);
			}
			
			m_mainFunc = FadeIn;
		}
		/// <summary>
		/// 解放
		/// </summary>
		public override void Release()
		{
			for(int i=0;i<m_button.Length;i++){
				if(m_button[i]!=null){
					m_button[i].Release();
					m_button[i]=null;
				}
			}			
			if(m_file!=null){
				m_file.Release();
				m_file=null;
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
			for(int i=0;i<m_button.Length;i++){
				m_button[i].Proc();
			}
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
		void OnRepeat(NAButton button)
		{
			string[] growLabel ={
				"-",
				"5",
			};

			int no = button.GetVarInt();
		}

		void OnButton(NAButton button)
		{
			int no = button.GetVarInt();

			// Indices 0 and 1 ("up" and "down") have no case, so only index 2 acts.
			switch(no){
			case 2:
				m_scene.ChangeScene(new SceneSampleMng(m_scene));
				m_mainFunc = null;
				break;
			}
		}
	}
}
