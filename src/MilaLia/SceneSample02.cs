/*
 * Provides a test screen for downloading, deleting and listing movie and sound files, and for
 * playing them. Init lays out twelve labelled buttons in two columns plus a back button, and
 * OnButton dispatches on each button's stored index. Each file operation goes through a fresh
 * NAFileMng, and m_mainFunc switches to FileLOad, which polls the manager each frame and returns
 * to Button when it finishes. Gui prints the selected names with the current manager's progress,
 * routed to the movie or sound slot by the last pressed index.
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
	public class SceneSample02 : Scene
	{
		//シーンで使用する変数はここで定義する
		NAFileMng 	m_fileMng;
		int			m_movieSelect = 0;
		/// <summary>
		/// The four entries are identical, so cycling the movie selection changes the index but not
		/// the file name.
		/// </summary>
		string[]	MovieList = {
			"gacha_01_640x480_c.mp4",
			"gacha_01_640x480_c.mp4",
			"gacha_01_640x480_c.mp4",
			"gacha_01_640x480_c.mp4",
			};
			
		int			m_soundSelect = 0;
		string[]	SoundList = {
			"bgm/BGM_0001",
			"bgm/BGM_0002",
			"se/kamisama_se001",
			"se/kamisama_se003",
			"se/kamisama_se004",
			"se/kamisama_se005",
			"se/kamisama_se007",
			"se/kamisama_se008",
			"se/kamisama_se011",
			"voice/MZK/HON/MZKHON_01A/v_MZKHON_01A_n00022",
			"voice/MZK/HON/MZKHON_01A/v_MZKHON_01A_n00058",
			"voice/MZK/HON/MZKHON_01A/v_MZKHON_01A_n00064",
			"voice/MZK/HON/MZKHON_01A/v_MZKHON_01A_n00067",
			"voice/MZK/HON/MZKHON_01A/v_MZKHON_01A_n00071",
			};
			
		int		m_id = 0;
		
		NAFile		m_file;
		Material	m_mat;	
		
		NAButton[] m_button;
		/// <summary>
		/// Order matters: index i is the value OnButton switches on, so entries 0–5 act on movies
		/// and 6–11 act on sounds.
		/// </summary>
		string[] ButtonName = new string[]{
			"←",
			"→",
			"Movie Load",
			"Movie Start",
			"Movie Del",
			"Movie Dir",
			
			"←",
			"→",
			"Sound Load",
			"Sound Start",
			"Sound Del",
			"Sound Dir",
		};
		
		NASound 	m_sound =null;
		/// <summary>
		/// Slot 0 holds movie progress and slot 1 holds sound progress.
		/// </summary>
		float[]		m_progress = new float[2];
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SceneSample02(SceneMng scene)
		{
			m_scene = scene;
		}
		/// <summary>
		/// 初期化
		/// </summary>  
		public override void Init()
		{
			m_progress[0] = 0;
			m_progress[1] = 0;
			
			m_file 	= new NAFile();
			m_mat 	= m_file.LoadMaterial("Texture/Common/common");
			
			// ボタン
			float scale = 1;
			int num = ButtonName.Length;
			// One extra slot for the back button, which gets index num (12) and therefore falls to
			// the default case.
			m_button = new NAButton[num+1];

			Rect	rect1Off 	= new Rect(518,88,168,66);
			Rect	rect2Off 	= new Rect(518,14,168,66);
			Vector2 v = new Vector2();
			for(int i=0;i<num;i++){
				m_button[i] = new NAButton();
				// Two columns 180 apart and rows 66 apart. For example, i = 5 lands at x = 88 +
				// 180 = 268, y = 20 + 2·66 = 152.
				v.x 		= 88 + (i%2)*(180*scale);
				v.y 		= 20+ (i/2)*(66*scale);
				m_button[i].NAButtonTap(ButtonName[i],m_mat,v,rect1Off,rect2Off, null, OnButton);
				m_button[i].SetVarInt(i);
			}
			
			// 戻る
			m_button[num] 	= new NAButton();
			v.x 		= 88;
			v.y 		= NAUtil.ScreenHeight() - 66*scale;
			m_button[num].NAButtonTap("back",m_mat,v,rect1Off,rect2Off, null, OnButton);
			m_button[num].SetVarInt(num);
			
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
			if (m_sound != null) {
				m_sound.Release ();
				m_sound = null;
			}
			if (m_file != null) {
				m_file.Release ();
				m_file = null;
			}
			if (m_fileMng != null) {
				m_fileMng.Release ();
				m_fileMng = null;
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
		/// Button input is not processed while this step runs, so no other operation can start
		/// until the current one ends.
		/// </summary>
		public void FileLOad()
		{	
			m_fileMng.Proc();
			if(m_fileMng.EndFlg()){
				m_mainFunc = Button;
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
		public override void Gui ()
		{
			if(m_fileMng != null){
				// Indices below 6 are movie buttons, so their progress goes to slot 0; any other
				// index, including the back button, updates slot 1.
				if (m_id < 6) {
					m_progress[0] = m_fileMng.Progress ();
				} else {
					m_progress[1] = m_fileMng.Progress ();
				}
			}
			GUILayout.Label ("Movie File:" + MovieList[m_movieSelect] + " / " + m_progress[0] + " %");
			GUILayout.Label ("Sound File:" + SoundList[m_soundSelect] + " / " + m_progress[1] + " %");
		}
		void OnButton(NAButton button){
			m_id = button.GetVarInt ();
			// m_id is set first so Gui knows which progress slot the operations below report into.
			switch(button.GetVarInt()){
			case 0:
				//ー 
				m_movieSelect --;
				// Wraps around: going down from 0 selects the last entry, and case 1 wraps past
				// the end back to 0.
				if (m_movieSelect < 0) {
					m_movieSelect = MovieList.Length -1;
				}
				break;
			case 1:
				// ＋
				m_movieSelect ++;
				if (m_movieSelect >= MovieList.Length) {
					m_movieSelect = 0;
				}
				break;
			case 2:
				// ムービーファイルをロードする
				if(m_fileMng!=null){
					m_fileMng.Release ();
					m_fileMng = null;
				}
				m_progress[0] = 0;		
				m_fileMng = new NAFileMng();
				m_fileMng.Add("movie/" + MovieList[m_movieSelect]);
				m_fileMng.LoadStart(false);
				// 読込確認中へ
				m_mainFunc = FileLOad;
				break;
			case 3:
				// ムービー再生
				string fPass = Application.persistentDataPath + "/" + "movie/" + MovieList[m_movieSelect];
				Debug.Log("load file:" + fPass);
				iPhoneUtils.PlayMovieURL(fPass, Color.black, iPhoneMovieControlMode.CancelOnInput, iPhoneMovieScalingMode.AspectFill);			
				break;
			case 4:
				// ムービーファイルを削除する
				if(m_fileMng!=null){
					m_fileMng.Release ();
					m_fileMng = null;
				}
				m_progress[0] = 0;		
				m_fileMng = new NAFileMng();
				m_fileMng.Add("movie/" + MovieList[m_movieSelect]);
				m_fileMng.DeleteStart();
				// 処理確認中へ
				m_mainFunc = FileLOad;
				break;
			case 5:
				// ムービーフォルダを確認する
				if(m_fileMng!=null){
					m_fileMng.Release ();
					m_fileMng = null;
				}
				m_progress[0] = 0;		
				m_fileMng = new NAFileMng();
				m_fileMng.Add("movie");
				m_fileMng.DirStart();
				// 処理確認中へ
				m_mainFunc = FileLOad;
				break;
			case 6:
				//ー サウンド
				m_soundSelect --;
				if (m_soundSelect < 0) {
					m_soundSelect = SoundList.Length -1;
				}
				break;
			case 7:
				// ＋  サウンド
				m_soundSelect ++;
				if (m_soundSelect >= SoundList.Length) {
					m_soundSelect = 0;
				}
				break;
			case 8:
				// サウンドファイルをロードする
				if(m_fileMng!=null){
					m_fileMng.Release ();
					m_fileMng = null;
				}
				m_progress[1] = 0;		
				m_fileMng = new NAFileMng();
				m_fileMng.Add("sound/" + SoundList[m_soundSelect]);
				m_fileMng.LoadStart(false);
				// 読込確認中へ
				m_mainFunc = FileLOad;
				break;
			case 9:
				// サウンド再生
				if(m_fileMng==null){
					break;
				}
				if(m_sound!=null){
					m_sound.Release();
					m_sound = null;
				}
				// Reads entry 0 of whichever manager exists, which comes from the most recent
				// load, delete or directory operation and not necessarily a sound load.
				m_fileMng.SetSelect(0);		
				
				m_sound = new NASound();
				m_sound.Initialize ();
				m_sound.SetAudioClip (m_fileMng.GetAudio ());
				// Any earlier sound was released above, so only one looping sound plays at a time.
				m_sound.Loop (true);
				m_sound.Play ();
				if (m_sound != null) {
					Debug.Log ("time:" + m_sound.NowTime()+"/"+m_fileMng.GetAudio().length);
				}
				break;
			case 10:
				// サウンドファイルを削除する
				if(m_fileMng!=null){
					m_fileMng.Release ();
					m_fileMng = null;
				}
				m_progress[1] = 0;		
				m_fileMng = new NAFileMng();
				m_fileMng.Add("sound/" + SoundList[m_soundSelect]);
				m_fileMng.DeleteStart();
				// 処理確認中へ
				m_mainFunc = FileLOad;
				break;
			case 11:
				// サウンドフォルダを確認する
				if(m_fileMng!=null){
					m_fileMng.Release ();
					m_fileMng = null;
				}
				m_progress[1] = 0;		
				m_fileMng = new NAFileMng();
				m_fileMng.Add("sound");
				m_fileMng.DirStart();
				// 処理確認中へ
				m_mainFunc = FileLOad;
				break;
			default:
				// Reached only by the back button (index 12).
				m_scene.ChangeScene(new SceneSampleMng(m_scene));
				break;
			}
		}
	}
}
