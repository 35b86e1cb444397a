/*
 * Shows a 256×256 pop-up centred on screen that grows from scale 0 to 1 or shrinks back, driven by
 * tags 46 and 47. A tag stores the duration and queues FadeIn or FadeOut. The next Proc starts a
 * GoKit scale tween once and clears the queue, and EndFlg stays false until the tween's callback
 * runs.
 */
using DD;
using PrileLin;
using UnityEngine;

namespace CyneVia
{
	public class ScriptPopWindow {
		CommonFunc		m_stepFunc;
		NAMesh			m_win;
		GoTween			m_tweens;
		bool			m_flg;
		float			m_speed;
		
		Vector2 IMG_SIZE = new Vector2( 256.0f, 256.0f );
		float PRIORITY = 5.0f;
		
		/*
		 * コンストラクタ
		 */
		public ScriptPopWindow() {
			m_flg = true;
			m_speed = 0;
		}
		
		/*
		 * 解放
		 */
		public void Release() {
			if( m_tweens != null ) {	
				m_tweens.complete();
				m_tweens.destroy();
				m_tweens = null;
			}
			
			if( m_win != null ) {
				m_win.Release();
				m_win = null;
			}
		}
		
		/*
		 * 読み込み
		 */
		public void Load( Material mat ) {
			// Release comes first so a reload drops the previous mesh and tween.
			Release();
			
			m_win = new NAMesh( "Pop Window" );
			m_win.Anchor( (int)NAMesh.AnchorType.MIDDLE_CENTER );
			m_win.SetMesh( mat, IMG_SIZE.x, IMG_SIZE.y );
			m_win.UV( new Rect( 0, 0, IMG_SIZE.x, IMG_SIZE.y ) );
			m_win.Pos( new Vector2( NAUtil.ScreenWidth() / 2, NAUtil.ScreenHeight() / 2 ) );
			m_win.PosZ( PRIORITY );
			m_win.Scale( new Vector2( 0, 0 ) );
			m_win.Visible( false );
		}
		
		/*
		 * タグ処理
		 */
		public void TagType( int type, string[] text ) {
			switch( type ) {
				case 46:
					// スピード
					m_speed = float.Parse( text[2] );
					m_stepFunc = new CommonFunc( FadeIn );
					break;
				case 47:
					// スピード
					m_speed = float.Parse( text[1] );
					m_stepFunc = new CommonFunc( FadeOut );
					break;
			}
		}
		
		/*
		 * 終了フラグ
		 */
		public bool EndFlg() {
			return m_flg;
		}
		
		/*
		 * 更新処理
		 */
		public void Proc() {
			if( m_stepFunc != null ) {
				m_stepFunc();
			}
		}
		
		/*
		 * フェードイン
		 */
		void FadeIn() {
			// Before Load the step stays queued and is retried on each Proc.
			if( m_win == null ) {
				return;
			}
			
			if( m_speed == 0 ) {
				NADebug.Log( "スピード0は無理です" );
				return;
			}
			
			m_flg = false;
			m_win.Visible( true );
			// Starting at 0 makes the pop-in grow from nothing even after an earlier pop-out.
			m_win.Scale( new Vector2( 0, 0 ) );
			
			m_tweens = new GoTween( m_win.Obj().transform,
									m_speed,
									new GoTweenConfig().setDelay( 0 )
									.setEaseType( GoEaseType.Linear )
									.scale( new Vector3( 1, 1, 0.5f ), false )
									.setIterations( 1, GoLoopType.PingPong )
									.onComplete( CompleteEnd ) );
			Go.addTween( m_tweens );
			
			// Cleared so each tag starts one tween.
			m_stepFunc = null;
		}
		
		/*
		 * フェードアウト
		 */
		void FadeOut() {
			if( m_win == null ) {
				return;
			}
			
			if( m_speed == 0 ) {
				NADebug.Log( "スピード0は無理です" );
				return;
			}

			m_flg = false;
			m_win.Scale( new Vector2( 1, 1 ) );
			
			m_tweens = new GoTween( m_win.Obj().transform,
									m_speed,
									new GoTweenConfig().setDelay( 0 )
									.setEaseType( GoEaseType.Linear )
									.scale( new Vector3( 0, 0, 0.5f ), false )
									.setIterations( 1, GoLoopType.PingPong )
									.onComplete( CompleteEnd ) );
			Go.addTween( m_tweens );
			
			m_stepFunc = null;
		}
		
		/*
		 * フェード終了コールバック
		 */
		void CompleteEnd( AbstractGoTween onComplete ) {
			if( m_win == null ) {
				return;
			}
			
			m_flg = true;
			// Scale() is the value set before the tween, which moves only the transform: 1 means a
			// fade-out has ended, which hides the window.
			if( m_win.Scale().x == 1 && 
			    m_win.Scale().y == 1 ) {
				m_win.Visible( false );
			}
		}
	}
}
