/*
 * Shows a choice list: tag 15 sets how many choices, Load builds that many buttons labelled from
 * text[3] onward, and Proc updates them each frame. A press stores the button's index in m_id and
 * hides the list; GetID returns -1 until then.
 */
using DD;
using PrileLin;
using UnityEngine;

namespace CyneVia
{
	public class ScriptSelectButton {
		CommonFunc			m_stepFunc;
		NAMesh				m_parent;
		NAButton[]			m_button;
		int					m_id;
		int					m_cnt;
		
		float PRIORITY = 6f;
		
		/// <summary>
		/// Row m_cnt − 2 holds the button positions for 2 to 5 choices.
		/// </summary>
		Vector2[][] IMG_POS = {
			new Vector2[] { 
				new Vector2( 142, 101 ),
				new Vector2( 142, 231 ),
			},
			new Vector2[] {
				new Vector2( 142, 42 ),
				new Vector2( 142, 167 ),
				new Vector2( 142, 292 ),
			},
			new Vector2[] {
				new Vector2( 135, 40 ),
				new Vector2( 135, 127 ),
				new Vector2( 135, 214 ),
				new Vector2( 135, 301 ),
			},
			new Vector2[] {
				new Vector2( 142, 10 ),
				new Vector2( 142, 95 ),
				new Vector2( 142, 180 ),
				new Vector2( 142, 265 ),
				new Vector2( 142, 350 ),
			},
		};

		Rect[] IMG_SIZE = {
			new Rect( 1, 592, 853, 81 ),
			new Rect( 1, 497, 853, 81 ),
		};
		
		/*
		 * コンストラクタ
		 */
		public ScriptSelectButton() {
			m_id = -1;
			m_parent = new NAMesh( "選択肢" );
		}
		
		/*
		 * 解放
		 */
		public void Release() {
			Clear();
			
			if( m_parent != null ) {
				m_parent.Release();
				m_parent = null;
			}
		}
		
		/*
		 * クリア
		 */
		public void Clear() {
			if( m_button != null ) {
				// Releases the buttons but keeps the array, so Proc and changeColision skip the
				// null slots.
				for( int i = 0; i < m_button.Length; ++i ) {
					if( m_button[i] != null ) {
						m_button[i].Release();
						m_button[i] = null;
					}
				}
			}
		}
		
		/*
		 * 読み込み
		 */
		public void Load( Material mat, string[] text, bool bMenuFlg ) {
			Clear();
			
			// Requires tag 15 first, since m_cnt sizes the array and picks the labels: m_cnt 3
			// uses IMG_POS[1] at y 42, 167, 292 and labels text[3] to text[5].
			m_button = new NAButton[m_cnt];
			for( int i = 0; i < m_cnt; ++i ) {
				m_button[i] = new NAButton();
				// Other counts still create buttons, but without tap setup or images.
				if( m_cnt >= 2 && m_cnt <= 5 ) {		// 2～5択
					m_button[i].NAButtonTap( string.Empty, mat, IMG_POS[m_cnt - 2][i], IMG_SIZE[0], IMG_SIZE[1],
											null, new NAButtonFunc( OnButton ) );
				}
				m_button[i].PosZ( PRIORITY );
				m_button[i].SetVarInt( i );
				m_button[i].Parent( m_parent.Obj() );
				m_button[i].TextDraw( text[3 + i] );
				// With the menu flag set, the touch area is shifted by −70 on x.
				m_button[i].SetColisionOffset(bMenuFlg ? -70.0f : 0.0f, 0.0f);
			}
		}
		
		/*
		 * タグ処理
		 */
		public void TagType( int type, string[] text ) {
			switch( type ) {
				case 15:
					m_cnt = int.Parse( text[1] );
					break;
			}
		}
		
		/*
		 * 表示フラグ
		 */
		public void Visible( bool flg ) {
			if( flg ) {
				// Showing the list resets the answer, so GetID reads −1 until the next press.
				m_id = -1;
			}
			m_parent.Obj().SetActiveRecursively( flg );
		}
		
		/*
		 * ID取得
		 */
		public int GetID() {
			return m_id;
		}
		
		/*
		 * 更新処理
		 */
		public void Proc() {
			if( m_stepFunc != null ) {
				m_stepFunc();
			}
			for( int i = 0; i < m_cnt; ++i ) {
				if( m_button[i] != null ) {
					m_button[i].Proc();
				}
			}
		}
		
		/*
		 * ボタン押した時の処理
		 */
		void OnButton( NAButton button ) {
			m_id = button.GetVarInt();
			Visible( false );
			
			m_stepFunc = null;
		}
		
		public void changeColision( bool bMenuFlg) {
			if( m_button != null ) {
				// Bounded by both the array length and m_cnt in case tag 15 changed the count
				// after Load.
				for( int i = 0; i < m_button.Length && i < m_cnt; ++i ) {
					if( m_button[i] != null ) {
						m_button[i].SetColisionOffset( bMenuFlg ? -70.0f : 0.0f, 0.0f );
					}
				}
			}
		}
	}
}
