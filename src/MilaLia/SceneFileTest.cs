//
// ファイルテストシーン
//
using UnityEngine;

using PrileLin;

namespace MilaLia {
	/// <summary>
	/// Runs a test scene with one Load button and a back button. Load registers six bg entries in a
	/// new NAFileMng and polls it until it ends. Back fades out and then moves to SceneSampleMng.
	/// </summary>
	public class SceneFileTest : Scene {

		// アイテム類
		private PrileLin.NAFile m_file;
		private Material m_mat;
		private NAButton[] m_button;

		// ファイル用
		private NAFileMng m_mng = null;

		private string[] ButtonName = new string[]{
			"Load",
		};

		// ファイルイメージ用
		private NAMesh[] m_mesh = new NAMesh[2];

		public SceneFileTest( SceneMng scene )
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

			m_mesh[0] = new NAMesh();
			m_mesh[0].Anchor( 4 );
			m_mesh[0].SetMesh( m_mat, 64, 64 );
			m_mesh[0].UV( new Rect(0,0, 64, 64 ) );
			m_mesh[0].PosZ( 1f );
			m_mesh[0].Visible( false );

			int max = ButtonName.Length;
			m_button = new NAButton[max + 1];	// backがあるため１多く
			for( int ii = 0; ii < max; ii++ )
			{
				// Rows are 70 apart, starting at y=0.
				float y = (ii*70);

				m_button[ii] = new NAButton();
				m_button[ii].NAButtonTap(
					ButtonName[ii],
					m_mat,
					new Vector2( 88, y ),
					new Rect( 518, 88, 168, 66 ),
					new Rect( 518, 14, 168, 66 ),
					null,
					OnButton);
				m_button[ii].SetVarInt(ii);
			}

			m_button[max] = new NAButton();
			m_button[max].NAButtonTap(
				"back",
				m_mat,
				new Vector2( 88, NAUtil.ScreenHeight()-66 ),
				new Rect( 518, 88, 168, 66 ),
				new Rect( 518, 14, 168, 66 ),
				null,
				OnButton);
			// The back button gets id 1, which OnButton handles as case 1.
			m_button[max].SetVarInt(max);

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

			// 画像
			for( int ii = 0; ii < m_mesh.Length; ii++ )
			{
				if( m_mesh[ii] != null )
				{
					m_mesh[ii].Release();
					m_mesh[ii] = null;
				}
			}

			if( m_file != null )
			{
				m_file.Release();
				m_file = null;
			}

			// ファイル
			if( m_mng != null )
			{
				m_mng.Release();
				m_mng = null;
			}
		}

		private void FadeIn()
		{
			m_fade.FadeIn(0,true);
			m_mainFunc = FadeInWait;
		}

		private void FadeInWait()
		{
			bool ret = m_fade.EndFlg();
			if( ret == false )
			{
				m_mainFunc = Button;

			}
		}

		public void Button()
		{
			for( int ii = 0; ii < m_button.Length; ii++ )
			{
				m_button[ii].Proc();
			}
		}

		private void FadeOut()
		{
			m_fade.FadeOut(0);
			m_mainFunc = FadeOutWait;
		}

		private void FadeOutWait()
		{
			bool ret = m_fade.EndFlg();
			if( ret == false )
			{
				// The scene changes only after the fade-out reports EndFlg false.
				m_scene.ChangeScene( new SceneSampleMng(m_scene) );
			}
		}

		public override void Proc(){
			if( m_mainFunc != null ) m_mainFunc();
		}

		private void OnButton(NAButton button)
		{
			switch( button.GetVarInt())
			{
			case 0:	// ファイル読込テスト
				m_mainFunc = ZipStart;
				break;
			case 1:	// 戻る
				m_mainFunc = FadeOut;
				break;
			}
		}

		private void ZipStart()
		{
			if( m_mng != null )
			{
				m_mng.Release();
				m_mng = null;
			}

			m_mng = new NAFileMng();
			// SetSelect(0) is called before any Add. After the six Adds, SetSelect(4) falls on the
			// fifth entry, bg_0005_03.
			m_mng.SetSelect(0);
			m_mng.Add( "bg/bg_0001_03" );
			m_mng.Add( "bg/bg_0002_03" );
			m_mng.Add( "bg/bg_0003_03" );
			m_mng.Add( "bg/bg_0004_03" );
			m_mng.Add( "bg/bg_0005_03" );
			m_mng.Add( "bg/bg_0006_03" );

			m_mng.SetSelect(4);

			m_mng.LoadStart( true, 0 );
			m_mainFunc = ZipWait;
		}

		private void ZipWait()
		{
			// Polled every frame, and the buttons are live again once the manager reports it has
			// ended.
			m_mng.Proc();
			if( m_mng.EndFlg() == true )
			{

				m_mainFunc = Button;
			}
		}
	}
}
