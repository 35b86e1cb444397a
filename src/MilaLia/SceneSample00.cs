//
// サンプルシーン
//
using UnityEngine;

using PrileLin;

namespace MilaLia {
	/// <summary>
	/// Runs a sample scene that shows two meshes under one parent GameObject and text with the
	/// touch position and screen size. "change" flips the screen orientation and moves to
	/// SceneSample01, and "back" forces LandscapeLeft and moves to SceneSampleMng. Both paths go
	/// through a fade-out first.
	/// </summary>
	public class SceneSample00 : Scene {
		
		// オブジェクト類
		private GameObject m_parent;
		private PrileLin.NAFile m_file;
		private Material m_mat;

		// 共通
		private int m_id;

		// 画像
		private NAMesh[] m_mesh = new NAMesh[2];

		// テキスト
		private NATextMesh[] m_text = new NATextMesh[2];

		// カメラ
		private NACamera m_camera = new NACamera();

		// ボタン
		private NAButton[] m_button = new NAButton[2];

		public SceneSample00( SceneMng scene )
		{
			m_scene = scene;
		}

		//--------------------------------------------------------------
		// public
		//--------------------------------------------------------------
		public override void Init()
		{
			m_parent = new GameObject();
			m_parent.name = "parent";
			m_parent.layer = 1;
			// nullチェック
			if( m_file == null ) {
				m_file = new NAFile();
				m_mat = m_file.LoadMaterial( "Texture/Common/common" );
			}
			// 画像処理
			m_mesh[0] = new NAMesh();
			m_mesh[0].SetMesh( m_mat, 100f, 100f );
			m_mesh[0].UV( new Rect(0,0, 100, 100) );
			m_mesh[0].Pos( new Vector2(0,0 ) );
			m_mesh[0].Parent(m_parent );

			// 画像処理
			m_mesh[1] = new NAMesh();
			m_mesh[1].Anchor( 3 );
			m_mesh[1].SetMesh( m_mat, 100f, 100f );
			m_mesh[1].UV( new Rect(100,100, 100, 100) );
			// Placed at the screen's width and height with Anchor(3). Proc repeats this every
			// frame, so the mesh follows screen size changes.
			m_mesh[1].Pos( new Vector2(NAUtil.ScreenWidth(), NAUtil.ScreenHeight() ) );
			m_mesh[1].Parent(m_parent );

			m_text[0] = new NATextMesh();
			m_text[0].ColorNo( 3 );
			m_text[0].Anchor( 0 );
			m_text[0].Pos( new Vector2(150f,0f) );
			m_text[0].PosZ( 8f );

			m_text[1] = new NATextMesh();
			m_text[1].ColorNo( 3 );
			m_text[1].Anchor( 0 );
			m_text[1].Pos( new Vector2(150f,30f) );
			m_text[1].PosZ( 8f );

			m_id = -1;

			// ボタン
			m_button[0] = new NAButton();
			m_button[0].NAButtonTap(
				"change",
				m_mat,
				new Vector2( 88, NAUtil.ScreenHeight()-132 ),
				new Rect( 518, 88, 168, 66 ),
				new Rect( 518, 14, 168, 66 ),
				null,
				OnButton);
			m_button[0].SetVarInt(0);
			m_button[1] = new NAButton();
			m_button[1].NAButtonTap(
				"back",
				m_mat,
				new Vector2( 88, NAUtil.ScreenHeight()-66 ),
				new Rect( 518, 88, 168, 66 ),
				new Rect( 518, 14, 168, 66 ),
				null,
				OnButton);
			m_button[1].SetVarInt(1);

			m_mainFunc = FadeIn;
		}
		
		public override void Release()
		{
			// カメラ
			if( m_camera != null )
			{
				// The camera is created with the field, so the first Release always finds it.
				m_camera.Relese();
				m_camera = null;
			}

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
				if( m_text[ii] != null ) {
					m_text[ii].Release();
					m_text[ii] = null;
				}
			}

			// 画像
			for( int ii = 0; ii < m_mesh.Length; ii++ )
			{
				if( m_mesh[ii] != null ) {
					m_mesh[ii].Release();
					m_mesh[ii] = null;
				}
			}

			if( m_parent != null )
			{
				// The parent is destroyed only after the meshes that were attached to it have been
				// released.
				GameObject.Destroy( m_parent );
				m_parent = null;
			}
			if( m_file != null )
			{
				m_file.Release();
				m_file = null;
			}
		}

		#region メイン処理
		
		private void FadeIn()
		{
			m_fade.FadeIn(0,true);
			m_mainFunc = FadeInWait;
		}

		private void FadeInWait()
		{
			// Button polling starts once the fade reports EndFlg false.
			if( !m_fade.EndFlg() )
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
			if( !m_fade.EndFlg() )
			{
				m_mainFunc = Change;
			}
		}

		private void Change()
		{
			// 画面向き代入
			if( m_id == 0 )
			{
				// Toggles between Portrait and LandscapeLeft; any orientation other than Portrait,
				// such as LandscapeRight, goes to Portrait.
				if( NAUtil.NowOrientation() == ScreenOrientation.Portrait )
				{
					NAUtil.Orientation( ScreenOrientation.LandscapeLeft );
				} else {
					NAUtil.Orientation( ScreenOrientation.Portrait );
				}
				m_scene.ChangeScene( new SceneSample01( m_scene ) );
			} else {
				// Back always restores LandscapeLeft before leaving.
				NAUtil.Orientation( ScreenOrientation.LandscapeLeft );
				m_scene.ChangeScene( new SceneSampleMng( m_scene ));
			}
			m_mainFunc = null;
		}
		
		#endregion
		
		#region ComMonoBehavior
		
		public override void Proc(){
			// Updates the labels and mesh positions before the current step runs, so they track
			// touch and screen size every frame.
			if( m_text[0] != null ) m_text[0].Draw( "touch:"+NATouch.GetPos(0) );
			if( m_text[1] != null ) m_text[1].Draw( "screen:"+NAUtil.ScreenWidth()+"/"+NAUtil.ScreenHeight() );

			if( m_mesh[0] != null ) m_mesh[0].Pos( new Vector2(0,0) );
			if( m_mesh[1] != null ) m_mesh[1].Pos( new Vector2(NAUtil.ScreenWidth(), NAUtil.ScreenHeight() ) );

			if( m_mainFunc != null ) m_mainFunc();
		}
		
		#endregion
		
		#region ボタン関数

		private void OnButton(NAButton button)
		{
			// The id is 0 for change and 1 for back, and both start the fade-out.
			m_id = button.GetVarInt();
			m_mainFunc = FadeOut;
		}
		
		#endregion
	}
}
