/*
 * Drives a screen wipe from script tags: tags 9 and 10 pick a wipe style and colour on an NAWipe
 * and start a 30-frame fade, then the owner calls Proc each frame and polls EndFlg until the wipe
 * finishes.
 */
using DD;
using PrileLin;
using UnityEngine;

namespace CyneVia
{
	public class ScriptFade {
		NAWipe	m_fade;
		byte	m_type;
		
		/*
		 * コンストラクタ
		 */
		public ScriptFade() {
			m_fade = new NAWipe();
			m_type = 0;
		}
		
		/*
		 * 解放
		 */
		public void Release() {
			if( m_fade != null ) {
				m_fade.Release();
				m_fade = null;
			}
		}
		
		/*
		 * 更新処理
		 */
		public void Proc() {
			m_fade.Proc();
		}
		
		/*
		 * 終了フラグを返す
		 */
		public bool EndFlg() {
			return m_fade.EndFlg();
		}
		
		/*
		 * タグ
		 */
		public void TagType( int type, string text ) {
			
			switch( type ) {
				case 9:
				case 10: {
						// A value of 1 means style 0 drawn in colour 1: text "1" gives a plain
						// fade in colour 1, while "2" gives a curtain in colour 0.
						byte num = byte.Parse( text );
						byte col = 0;
						if ( num == 1 ) {
							col = 1;
							num = 0;
						}
						m_fade.ColorNo( col );
						m_fade.Clear();
						
						m_type = num;
						// Style 2 runs the other way round: tag 10 fades out for styles 0 and 1
						// but fades in for the curtain, and tag 9 does the reverse.
						if( type == 10 && m_type != 2 ||
						   	type == 9 && m_type == 2 ) {
							FadeOut( 30 );
						}
						else {
							FadeIn( 30 );
						}
						break;
					}
			}
		}
		
		/*
		 * タイプ別フェード処理
		 */
		void FadeIn( byte frame ) {
			// Styles above 2 match no case, so no fade starts and EndFlg depends only on the
			// NAWipe state.
			switch( m_type ) {
				case 0:	m_fade.FadeIn( frame );		break;
				case 1:	m_fade.PlaneFadeIn( frame );	break;
				case 2: m_fade.CurtainFadeIn( frame ); break;
			}
		}
		
		/*
		 * タイプ別フェード処理
		 */
		void FadeOut( byte frame ) {
			switch( m_type ) {
				case 0:	m_fade.FadeOut( frame );		break;
				case 1:	m_fade.PlaneFadeOut( frame );	break;
				case 2: m_fade.CurtainFadeOut( frame ); break;
			}
		}
	}
}
