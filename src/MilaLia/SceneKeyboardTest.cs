//
// キーボードテストシーン
//
using UnityEngine;

using PrileLin;

namespace MilaLia {
	/// <summary>
	/// Runs a test scene where one button opens the touch-screen keyboard through the NAKeyBoard
	/// singleton. The typed text is echoed each frame until the keyboard is done or inactive, and
	/// then the buttons are polled again.
	/// </summary>
	public class SceneKeyboardTest : Scene {

		// アイテム類
		private PrileLin.NAFile m_file;
		private Material m_mat;
		private NAButton[] m_button;
		private NATextMesh m_text;

		private string[] ButtonName = new string[]{
			"KeyBoard",
		};

		public SceneKeyboardTest( SceneMng scene )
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

			int max = ButtonName.Length;
			// The back button gets id 1, which OnButton handles as case 1.
			m_button = new NAButton[max + 1];	// backがあるため１多く
			for( int ii = 0; ii < max; ii++ )
			{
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

			m_text = new NATextMesh();
			m_text.ColorNo( 2 );
			m_text.Pos( new Vector2(0,0) );
			m_text.PosZ( 2f );

			m_text.Draw(string.Empty);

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

			// TextMesh
			if( m_text != null )
			{
				m_text.Release();
				m_text = null;
			}

			// キーボード
			NAKeyBoard.Inst().Release();

			// テクスチャマネージャ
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

		private void OnButton( NAButton button )
		{
			switch( button.GetVarInt()) {
			case 0:	// キーボード起動テスト
				// Opens the keyboard with empty starting text and the default keyboard type.
				NAKeyBoard.Inst().Open( string.Empty, TouchScreenKeyboardType.Default );
				m_mainFunc = KeyBoard;
				break;
			case 1:
				m_scene.ChangeScene( new SceneSampleMng(m_scene) );
				m_mainFunc = null;
				break;
			}
		}

		private void KeyBoard()
		{
			// When KeyBoardData is null the step returns to Button, but the text is still drawn
			// this frame.
			if( NAKeyBoard.Inst().KeyBoardData() == null )
			{
				m_mainFunc = Button;
			}

			m_text.Draw(NAKeyBoard.Inst().text);

			if( NAKeyBoard.Inst().done == true || NAKeyBoard.Inst().active == false )
			{
				// Clears active before returning, so the keyboard is left marked inactive.
				NAKeyBoard.Inst().active = false;
				m_mainFunc = Button;
			}
		}
	}
}
