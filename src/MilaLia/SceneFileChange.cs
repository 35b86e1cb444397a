//
// ファイル確認シーン
//
using UnityEngine;
using System;
using System.Collections.Generic;

using PrileLin;

namespace MilaLia {
	/// <summary>
	/// Runs a test scene that is driven by m_mainFunc. Buttons change a data index and a file
	/// index, and the scene can load a version header and then a zip update, or load one file and
	/// show it as a mesh. Each step sets the step that runs on the next frame.
	/// </summary>
	public class SceneFileChange : Scene {

		// ファイル更新確認用

		// アイテム類
		private PrileLin.NAFile m_file;
		private Material m_mat;
		/// <summary>
		/// Holds ButtonName.Length entries plus one back button at the last slot. Each button's var
		/// int is its index, so the case numbers in OnButton follow ButtonName order, and the back
		/// button's id (8) lands in default.
		/// </summary>
		private NAButton[] m_button;

		private PrileLin.NAMesh m_mesh;

		/// <summary>
		/// Three text lines: 0 shows the data index, 1 shows the chosen file name, and 2 shows the
		/// zip update progress while it runs.
		/// </summary>
		private PrileLin.NATextMesh[] m_text;

		// Zipで使用するヘッダ
		private HeaderLoad m_head = null;

		// ファイル更新
		private NAFileUpData m_fileUp = null;

		// ファイル用
		private NAFileMng m_fileMng = null;

		// 選択番号
		private int[] m_select = new int[3];

		/// <summary>
		/// The order matters because each position is the button id handled in OnButton: 0/1 change
		/// the data index, 2/3 change the file index, then header load, file load, cache and cache
		/// clear.
		/// </summary>
		private string[] ButtonName = new string[]{
			"←",
			"→",
			"←",
			"→",
			"Data Load",
			"File Load",
			"Chash ON",
			"Chash Clear"
		};

		/// <summary>
		/// FileName and UV are parallel arrays that are both indexed by m_select[1], so they must
		/// keep the same length and order.
		/// </summary>
		private string[] FileName = new string[]{
			"Texture/banner/texture_banner_g_00",
			"Texture/story/ui_S_STR_0_btn_TMEHON_00",
			"Texture/story/ui_S_STR_0_btn_TMEHON_01",
			"Texture/story/ui_S_STR_1_fra_TMEHON"
		};

		/// <summary>
		/// View uses each entry as both the mesh size and its UV rect. For example, index 0 gives a
		/// 350x150 mesh sampled from (2,2).
		/// </summary>
		private Rect[] UV = new Rect[]{
			new Rect( 2, 2, 350, 150 ),
			new Rect( 0, 0, 256, 256),
			new Rect( 0, 0, 256, 256),
			new Rect( 0, 0, 512, 512),
		};

		public SceneFileChange( SceneMng scene )
		{
			m_scene = scene;
		}

		//--------------------------------------------------------------
		// public
		//--------------------------------------------------------------
		public override void Init()
		{
			Create();

			m_mainFunc = FadeIn;
		}

		public void Create()
		{
			m_file = new NAFile();
			m_mat = m_file.LoadMaterial( "Texture/Common/common" );

			m_select[0] = 0;
			m_select[1] = 0;

			int max = ButtonName.Length;
			m_button = new NAButton[max + 1];	// backがあるため１多く
			for( int ii = 0; ii < max; ii++ )
			{
				// Lays the buttons out in two columns 180 apart with rows 66 apart. For example,
				// ii=5 gives x=88+180=268 and y=50+2*66=182.
				float x = 88 + (ii%2)*180;
				float y = 50 + (ii/2)*66;

				m_button[ii] = new NAButton();
				m_button[ii].NAButtonRepeat(
					ButtonName[ii],
					m_mat,
					new Vector2( x, y ),
					new Rect( 518, 88, 168, 66 ),
					new Rect( 518, 14, 168, 66 ),
					null,
					OnButton);
				m_button[ii].PosZ(2f);
				m_button[ii].SetVarInt(ii);
			}

			m_button[max] = new NAButton();
			m_button[max].NAButtonRepeat(
				"back",
				m_mat,
				new Vector2( 88, NAUtil.ScreenHeight()-66 ),
				new Rect( 518, 88, 168, 66 ),
				new Rect( 518, 14, 168, 66 ),
				null,
				OnButton);
			m_button[max].PosZ(2f);
			m_button[max].SetVarInt(max);

			m_text = new NATextMesh[3];
			for( int ii = 0; ii < m_text.Length; ii++ )
			{
				m_text[ii] = new NATextMesh();
				m_text[ii].ColorNo( 1 );
				m_text[ii].Pos( new Vector2(440f,70f+(ii*65)) );
				m_text[ii].PosZ( 4f );
			}

			// Shows the initial selections, which are index 0 for both.
			m_text[0].Draw(string.Concat("データ:",m_select[0]));
			m_text[1].Draw(string.Concat("ファイル:", FileName[m_select[1]] ));
		}

		public override void Release()
		{
			// ボタン
			for( int ii = 0; ii < m_button.Length; ii++ )
			{
				if( m_button[ii] != null )
				{
					m_button[ii].Release();
					m_button[ii] = null;
				}
			}

			// テキスト
			for( int ii = 0; ii < m_text.Length; ii++ )
			{
				if( m_text[ii] != null )
				{
					m_text[ii].Release();
					m_text[ii] = null;
				}
			}

			// 画像
			if( m_mesh != null )
			{
				m_mesh.Release();
				m_mesh = null;
			}

			// ファイルヘッダ
			if( m_head != null )
			{
				m_head.Release();
				m_head = null;
			}

			// ファイル更新
			if( m_fileUp != null )
			{
				m_fileUp.Release();
				m_fileUp = null;
			}

			// ファイル
			if( m_fileMng != null )
			{
				m_fileMng.Release();
				m_fileMng = null;
			}

			// ファイルマネージャ
			if( m_file != null )
			{
				m_file.Release();
				m_file = null;
			}
		}

		public void FadeIn()
		{
			m_fade.FadeIn(0,true);
			m_mainFunc = FadeInWait;
		}

		public void FadeInWait()
		{
			bool ret = m_fade.EndFlg();
			if( ret == false )
			{
				// Button handling starts only once the fade reports EndFlg false.
				m_mainFunc = Button;

			}
		}

		public override void Proc(){
			// Runs whatever step is current; a null step stops all processing, which is how the
			// back button ends this scene.
			if( m_mainFunc != null ) m_mainFunc();
		}

		private void Button()
		{
			for( int ii = 0; ii < m_button.Length; ii++ )
			{
				m_button[ii].Proc();
			}
		}

		private void OnButton(NAButton button)
		{
			switch( button.GetVarInt() )
			{
			case 0:	// データ-
				m_select[0] --;
				// Wraps the data index within 0..1: going below 0 goes to 1, and going above 1
				// goes back to 0.
				if( m_select[0] < 0 )
				{
					m_select[0] = 1;
				}
				break;
			case 1:	// データ+
				m_select[0] ++;
				if( m_select[0] > 1 )
				{
					m_select[0] = 0;
				}
				break;
			case 2:	// ファイル-
				m_select[1] --;
				// Wraps the file index over FileName. With 4 names, 0 goes down to 3 and 3 goes up
				// to 0.
				if( m_select[1] < 0 )
				{
					m_select[1] = FileName.Length-1;
				}
				break;
			case 3:	// ファイル+
				m_select[1] ++;
				if( m_select[1] > FileName.Length-1 )
				{
					m_select[1] = 0;
				}
				break;
			case 4:	// ファイルヘッダ読み込み
				// Loading starts on the next Proc rather than inside the button callback, and
				// while it runs Button no longer polls the buttons.
				m_mainFunc = LoadHeader;
				break;
			case 5:	// ファイル読込
				m_mainFunc = LoadFile;
				break;
			case 6:	// キャッシュ
				Chache();
				break;
			case 7:	// キャッシュクリア
				ChacheClear();
				break;
			default://戻る
				// Every id not listed, including back, changes the scene and clears the step.
				m_scene.ChangeScene( new SceneSampleMng( m_scene ));
				m_mainFunc = null;
				break;
			}

			// Redraws both labels after every press, including back.
			m_text[0].Draw(string.Concat("データ:",m_select[0]));
			m_text[1].Draw(string.Concat("ファイル:", FileName[m_select[1]] ));
		}

		/// <summary>
		/// HeaderWait builds this list and FileUp consumes it.
		/// </summary>
		private string m_listData;
		/// <summary>
		/// ヘッダ読込
		/// </summary>
		private void LoadHeader()
		{
			// ヘッダ解放
			if( m_head != null )
			{
				m_head.Release();
				m_head = null;
			}

			string file = string.Empty;
			file += "android/";
			// For example, a data index of 1 builds "android/zip/test2/ver1.txt".
			file += "zip/test2/ver"+m_select[0]+".txt";

			UnityEngine.Debug.Log("ver file:"+file);
			m_head = new HeaderLoad();

			// バージョンファイル読込
			m_head.LoadFile( HeaderLoad.Type.Version, file, true );
			m_mainFunc = HeaderWait;
		}

		/// <summary>
		/// バージョン読込待ち
		/// </summary>
		private void HeaderWait()
		{
			// Polled once per frame until the header reports it has ended.
			m_head.Proc();
			if( m_head.EndFlg() == true )
			{
				m_listData = string.Empty;
				if( m_head.Version().master != null )
				{
					m_listData = string.Empty;

					for( int ii = 0; ii < m_head.Version().master.Count; ii++ )
					{
						// Puts "test2/" before each master entry and ends each with a newline. For
						// example, entries a and b give "test2/a\ntest2/b\n" before the final
						// newline is removed.
						m_listData = string.Concat( m_listData, "test2/", m_head.Version().master[ii],"\n");
					}
				}
				// Drops the trailing newline. With no master entries the list stays empty.
				if( m_listData.Length > 0 )
				{
					m_listData = m_listData.Remove( m_listData.Length-1 );
				}

				UnityEngine.Debug.Log("file:"+m_listData );
				m_mainFunc = FileUp;
			}
		}

		/// <summary>
		/// ファイル更新開始
		/// </summary>
		private void FileUp()
		{
			if( m_fileUp != null )
			{
				m_fileUp.Release();
				m_fileUp = null;
			}

			string file = m_listData;
			UnityEngine.Debug.Log("zip file:"+file );

			m_fileUp = new NAFileUpData();
			// Passes the whole newline-separated list as one string.
			m_fileUp.LoadZipStart( file, true );
			m_mainFunc = IsDone;
		}

		/// <summary>
		/// ファイル更新待ち
		/// </summary>
		private void IsDone()
		{
			m_fileUp.Proc();

			// Redraws the percentage every frame, and the text is cleared when the update ends.
			m_text[2].Draw(m_fileUp.Progress()+"%");

			if( m_fileUp.EndFlg() == true )
			{
				m_text[2].Draw(string.Empty);
				m_mainFunc = Button;
			}
		}

		/// <summary>
		/// ファイル読み込み
		/// </summary>
		private void LoadFile()
		{
			if( m_fileMng != null )
			{
				m_fileMng.Release();
				m_fileMng = null;
			}

			m_fileMng = new NAFileMng();
			// Registers only the chosen file, so View's SetSelect(0) refers to it.
			m_fileMng.Add( FileName[m_select[1]] );
			m_fileMng.LoadStart( false, 0 );
			m_mainFunc = IsDone2;
		}

		/// <summary>
		/// ファイル読込待ち
		/// </summary>
		private void IsDone2()
		{
			m_fileMng.Proc();
			if( m_fileMng.EndFlg() == true )
			{
				m_mainFunc = View;
			}
		}

		/// <summary>
		/// 見てみる
		/// </summary>
		private void View()
		{
			if( m_fileMng != null )
			{
				m_fileMng.SetSelect( 0 );

				if( m_mesh != null )
				{
					m_mesh.Release();
					m_mesh = null;
				}
				m_mesh = new NAMesh();
				// The mesh size and UV rect both come from the UV entry for the same file index.
				m_mesh.SetMesh( m_fileMng.GetMaterial(), UV[m_select[1]].width, UV[m_select[1]].height );
				m_mesh.UV( new Rect( UV[m_select[1]].x, UV[m_select[1]].y, UV[m_select[1]].width, UV[m_select[1]].height ) );
				m_mesh.Pos( new Vector2(450f,250f) );	
			}

			m_mainFunc = Button;
		}

		private void Chache()
		{
			string file = string.Empty;
			file = ".unity3d";

			for( int ii = 0; ii < COMMDefine.TEX_PATH_LIST.Length; ii++ )
			{
				// Appends ".unity3d" to every TEX_PATH_LIST entry and passes each name to setFix
				// with true. ChacheClear below passes the same names to DelMaterial.
				ResourceManager.setFix( string.Concat(COMMDefine.TEX_PATH_LIST[ii], file ), true );
			}
		}

		private void ChacheClear()
		{
			string file = string.Empty;
			file = ".unity3d";

			for( int ii = 0; ii < COMMDefine.TEX_PATH_LIST.Length; ii++ )
			{
				ResourceManager.DelMaterial( string.Concat(COMMDefine.TEX_PATH_LIST[ii], file ), true );
			}
		}

	}
}
