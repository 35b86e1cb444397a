//
// ヘッダロードチェック
//
using UnityEngine;
using System;

using PrileLin;

namespace MilaLia {
	/// <summary>
	/// Runs a test scene that cycles a selection over three header kinds with ←/→ and loads the
	/// chosen one through HeaderLoad. It polls the load, releases the loader when it ends, and then
	/// returns to the buttons.
	/// </summary>
	public class SceneHeaderTest : Scene {

		// アイテム類
		private PrileLin.NAFile m_file;
		private Material m_mat;
		private NAButton[] m_button;
		private NATextMesh m_text;

		// ヘッダ用
		private int m_select = 0;
		private HeaderLoad m_header = null;

		/// <summary>
		/// The order must match the cases in LoadFile: 0 still, 1 CD, 2 Version.
		/// </summary>
		private string[] FileName = new string[]{
			"Stil",
			"CD",
			"Version"
		};

		private string[] ButtonName = new string[]{
			"←",
			"→",
			"Load"
		};

		public SceneHeaderTest( SceneMng scene )
		{
			m_scene = scene;
		}

		//--------------------------------------------------------------
		// public
		//--------------------------------------------------------------
		public override void Init()
		{
			m_file = new NAFile();
			m_mat = m_file.LoadMaterial( "Texture/Common/common" );

			m_select = 0;

			int max = ButtonName.Length;
			m_button = new NAButton[max + 1];	// backがあるため１多く
			for( int ii = 0; ii < max; ii++ )
			{
				// Single column with rows at y=50, 116 and 182.
				float y = 50 + (ii*66);

				m_button[ii] = new NAButton();
				m_button[ii].NAButtonRepeat(
					ButtonName[ii],
					m_mat,
					new Vector2( 88, y ),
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
			// The back button gets id 3, which OnButton handles as case 3.
			m_button[max].SetVarInt(max);

			m_text = new NATextMesh();
			m_text.ColorNo( 2 );
			m_text.Pos( new Vector2(0,0) );
			m_text.PosZ( 2f );
			m_text.Draw( FileName[m_select] );

			m_mainFunc = FadeIn;
		}

		public override void Release()
		{
			for( int ii = 0; ii < m_button.Length; ii++ )
			{
				if( m_button[ii] != null )
				{
					m_button[ii].Release();
					m_button[ii] = null;
				}
			}

			if( m_header != null )
			{
				m_header.Release();
				m_header = null;
			}


			if( m_text != null )
			{
				m_text.Release();
				m_text = null;
			}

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
				m_mainFunc = Button;

			}
		}

		public override void Proc(){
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
			case 0:	// -
				m_select --;
				// Wraps over the three names: 0 goes down to 2, and 2 goes up to 0.
				if( m_select < 0 )
				{
					m_select = FileName.Length-1;
				}
				break;
			case 1:	// +
				m_select ++;
				if( m_select > FileName.Length-1 )
				{
					m_select = 0;
				}
				break;
			case 2:	// 読込
				m_mainFunc = LoadFile;
				break;
			case 3:	// 戻る
				m_scene.ChangeScene( new SceneSampleMng( m_scene ));
				m_mainFunc = null;
				break;
			}

			// Redraws the selected name after every press.
			m_text.Draw( FileName[m_select] );
		}

		/// <summary>
		/// ファイル読込開始
		/// </summary>
		private void LoadFile()
		{
			// These defaults remain only if m_select is outside 0..2.
			HeaderLoad.Type type = HeaderLoad.Type.CD;
			string path = string.Empty;

			switch( m_select )
			{
			case 0:	// スチル
				type = HeaderLoad.Type.Still;
				path = "stillheader/st_TMEHON_07A_01.dat";
				break;
			case 1:	// ボイス
				type = HeaderLoad.Type.CD;
				path = "voiceheader/vo_G_001_KRM01.dat";
				break;
			case 2:	// バージョン
				type = HeaderLoad.Type.Version;
				path = "save/ver.txt";
				break;
			}

			// LoadFile does not release an earlier loader first. IsDone releases each loader when
			// it ends.
			m_header = new HeaderLoad();
			m_header.LoadFile( type, path, false );
			m_mainFunc = IsDone;
		}

		/// <summary>
		/// ロード完了待ち
		/// </summary>
		private void IsDone()
		{
			// Polled every frame. Once the load ends the loader is released, so Release only finds
			// one while a load is still running.
			m_header.Proc();
			if( m_header.EndFlg() == true )
			{
				if( m_header  != null )
				{
					m_header.Release();
					m_header = null;
				}
				m_mainFunc = Button;
			}
		}

	}
}
