/*
 * Shows a script message one character at a time. Tag 6 sets the speaker name, each tag 7 adds a
 * text segment with its own text mesh, and Proc, called each frame, reveals the segments in order
 * at the speed chosen in the saved options. m_msg[0] is the name mesh and segment i of m_text is
 * drawn by m_msg[i + 1], so the two lists must stay in step. A ▽ ends a line and a ▼ ends the
 * message; SkipProc lays out everything at once, and tag 8 or Clear empties all but the name mesh.
 */
using DD;
using PrileLin;
using System.Collections.Generic;
using UnityEngine;

namespace CyneVia
{
	public class ScriptMsgEngin {
		int						m_no;
		List<NATextMesh>		m_msg;
		List<string>			m_text;
		string					m_name;
		string					m_str;
		int 					m_col;
		byte					m_speed;
		byte					m_flg;
		float					m_length;
		byte					m_lineCnt;
		bool					m_endFlg;
		bool					m_skipFlg;
		
		bool					m_autoFlg;
		
		float					m_msgWait;
		int						m_msgCnt;
		
		Vector2					m_textPos;
		
		string					m_textMsg;
		
		string [] Tag = {
			"＜■■苗字■■＞",
			"＜■■名前■■＞",
			"＜→＞",
			"＜←＞",
			"＜■■切替■■＞",
		};
		
		Vector2[] namePos = {
			new Vector2( 260, 471 ),		// 3人用
			new Vector2( 260, 471 ),		// 4人用
		};
		
		/// <summary>
		/// Seconds between revealed characters, indexed by the option value; index 3 means no wait
		/// and is handled by the instant layout in Proc, and an option value above 3 throws when
		/// indexed.
		/// </summary>
		float[] msgSpeed = {
			0.2f,		// low
			0.1f,		// mid
			0.05f,		// high
			0.0f,		// no wait
		};
		
		float	m_fontPrio = 8;
		/// <summary>
		/// m_fontOffset is the line spacing added for each ▽; m_fontWidth is the per-character
		/// width SkipProc uses in place of measured widths.
		/// </summary>
		float	m_fontOffset = 37;
		float	m_fontWidth = 37.3f;
		
		/*
		 * コンストラクタ
		 */
		public ScriptMsgEngin() {
			m_msg = new List<NATextMesh>();
			m_text = new List<string>();
			m_name = string.Empty;
			m_str = string.Empty;
			m_col = 0;
			m_speed = NAFileSave.Inst().Option().msg;
			m_flg = 1;
			m_textMsg = string.Empty;
			m_no = 0;
			m_msgCnt = 0;
			m_length = 0;
			m_lineCnt = 0;
			m_endFlg = false;
			m_skipFlg = false;
			
			// Starting at the full wait makes the first Proc reveal a character at once.
			m_msgWait = msgSpeed[( int )m_speed];
			
			// 名前
			NATextMesh msg = new NATextMesh();
			msg.Anchor( 4 );
			msg.PosZ( m_fontPrio );
			msg.Pos( namePos[0] );
			msg.FontSize( 12 );
			msg.ColorNo( 0 );
			msg.Draw( string.Empty );
			m_msg.Add( msg );
		}
		
		/*
		 * 解放
		 */
		public void Release() {
			
			Clear();
			
			if( m_msg[0] != null ) {	
				m_msg[0].Release();
				m_msg.Remove( m_msg[0] );
			}
			
			if( m_text != null ) {
				m_text.Clear();
				m_text = null;
			}
			
			if( m_msg != null ) {
				for( byte i = 0; i < m_msg.Count; ++i ) {
					m_msg[i].Release();
					m_msg[i] = null;
				}
				m_msg.Clear();
				m_msg = null;
			}
		}
		
		/*
		 * クリア処理
		 */
		public void Clear() {
			m_str = string.Empty;
			m_no = 0;
			m_msgCnt = 0;
			m_length = 0;
			m_lineCnt = 0;
			m_endFlg = false;
			m_skipFlg = false;
			m_name = string.Empty;
			m_msg[0].Draw(m_name);
			
			// Both loops run backwards so removing an entry does not shift the ones still to
			// visit; the mesh loop stops at 1 to keep the name mesh.
			for( int i = m_text.Count - 1; i >= 0; --i ) {
				if( m_text[i] != null ) {
					m_text.Remove( m_text[i] );
				}
			}
			
			for( int i = m_msg.Count - 1; i >= 1; --i ) {
				if( m_msg[i] != null ) {	
					m_msg[i].Release();
					m_msg.Remove( m_msg[i] );
				}
			}
		}
		
		/*
		 * オブジェクトの表示フラグ
		 */
		public void Visible( bool flg ) {
			if( m_msg != null ) {	
				for( int i = 0; i<  m_msg.Count; ++i ) {
					m_msg[i].Visible( flg );	
				}
			}
		}
		
		/*
		 * 名前取得
		 */
		public string Name() {
			return m_name;
		}
		
		/*
		 * 名前表示位置
		 */
		public void NamePos( int type ) {
			m_msg[0].Pos( namePos[type] );
		}
		
		/*
		 * メッセージ表示位置
		 */
		public void MsgPos( Vector2 pos ) {
			m_textPos = pos;
		}
		
		/*
		 * メッセージ終端フラグ
		 */
		public bool EndFlg() {
			return m_endFlg ;
		}
		
		public void AutoFlg( bool flg ) {
			m_autoFlg = flg;
		}
		
		public bool AutoFlg() {
			return m_autoFlg;
		}
		
		//メッセージスキップセット
		public void SkipFlg( bool skip ) {
			// SkipProc lays out the whole text whatever value skip has.
			if( m_flg == 1 ) {
				m_skipFlg = skip;
				SkipProc();
			}
		}
		
		public bool SkipFlg() {
			return m_skipFlg;
		}
		
		public byte MsgSpeed() {
            return m_speed;
        }
		
		/*
		 * メッセージスピードセット
		 */
		public void SetMsgSpeed(){
			m_speed = NAFileSave.Inst().Option().msg;
			m_msgWait = msgSpeed[( int )m_speed];
		}
		
		/*
		 * タグタイプ
		 */
		public void TagType( int type, string text ) {
			
			switch( type ) {
				case 6: {
						// 苗字
						text = text.Replace( Tag[0], DataBase.Inst().User().User().lastname );
						// 名前
						text = text.Replace( Tag[1], DataBase.Inst().User().User().firstname );
						// The name also opens the log entry that later tag 7 segments extend.
						m_name = text;
						m_msg[0].Draw( text );
						m_textMsg = text + "\n";
						break;
					}
				case 7:	{
						// 苗字
						text = text.Replace( Tag[0], DataBase.Inst().User().User().lastname );
						// 名前
						text = text.Replace( Tag[1], DataBase.Inst().User().User().firstname );
						
						//ログ用
						m_textMsg += text;
						// Only a marker after the first character matches: ▽ becomes a line break
						// in the log, and ▼ closes the entry, stores it in the save log and starts
						// a new one.
						if( m_textMsg.IndexOf("▽") > 0 ) {
							m_textMsg = m_textMsg.Replace( "▽", "\n" );
						}
						else if( m_textMsg.IndexOf("▼") > 0 ) {
							m_textMsg = m_textMsg.Replace( "▼", string.Empty );
							NAFileSave.Inst().ScriptSave().log.Add( m_textMsg );
							m_textMsg = string.Empty;
						}
						
						// Each segment gets an empty mesh at the message origin; Proc positions
						// and fills it later.
						m_text.Add( text );
						NATextMesh msg = new NATextMesh();
						msg.Pos( new Vector2( m_textPos.x, m_textPos.y ) );
						msg.PosZ( m_fontPrio );
						msg.FontSize( 12 );
						msg.ColorNo( m_col );
						msg.Draw( string.Empty );
						m_msg.Add( msg );
						break;
					}
				case 8:
					Clear();
					break;
			}
		}
		
		/*
		 * 更新処理
		 */
		public void Proc() {
			if( m_endFlg == false ) {
				if( m_text.Count == 0 ) {
					return;
				}
				else if( m_text.Count == m_no ) {
					return;
				}
				else if( m_speed != 3 ) {
					// At option 1 the wait is 0.1 s, so about one character appears every 0.1 s
					// however high the frame rate.
					m_msgWait += Time.deltaTime;
					if( m_msgWait >= msgSpeed[( int )m_speed] ) {
						m_msgWait = 0;

						if( m_msgCnt < m_text[m_no].Length ) {
							string	str = m_text[m_no][m_msgCnt].ToString();
							m_str += str;
							// The mesh goes after the widths of the earlier segments on this line
							// and m_lineCnt line spacings down.
							m_msg[m_no + 1].Pos( new Vector2( m_textPos.x + m_length, m_textPos.y + m_fontOffset * m_lineCnt ) );
							// The ▽ itself is never drawn; the segment keeps the text drawn before
							// it and the next segment starts on a new line.
							if( str == "▽" ) {
								m_length = 0;
								m_msgCnt = 0;
								m_str = string.Empty;
								++m_lineCnt;
								++m_no;
							}
							else if( str == "▼" ) {
								m_length = 0;
								m_endFlg = true;
								m_skipFlg = true;
							}
							else {
								m_msg[m_no + 1].Draw( m_str );
								++m_msgCnt;
							}
						}
						else {
							// A segment without a marker leaves its drawn width as the x offset
							// for the next segment on the same line.
							m_length += m_msg[m_no + 1].Width();
							m_msgCnt = 0;
							m_str = string.Empty;
							++m_no;
						}
					}
				}
				else {
					SkipProc();		// いきなり出現
					m_skipFlg = true;
				}
			}
		}
		
		void SkipProc() {
			m_length = 0;
			m_lineCnt = 0;
			m_no = 0;
			for( int i = 0; i < m_text.Count; ++i ) {
				m_str = string.Empty;
				// The position is set before the marker check, so a ▽ segment stays on the current
				// line and only the segments after it drop down.
				m_msg[i+1].Pos( new Vector2( m_textPos.x + m_length, m_textPos.y + m_fontOffset * m_lineCnt ) );
				if( m_text[i].IndexOf( "▽" ) >= 0 ) {
					m_length = 0;
					++m_lineCnt;
					++m_no;
					m_str = m_text[i].Replace( "▽", string.Empty );
				}
				else if( m_text[i].IndexOf( "▼" ) >= 0 ) {
					m_length = 0;
					m_endFlg = true;
					m_str = m_text[i].Replace( "▼", string.Empty );
				}
				else {
					// Estimated width: a 5-character segment adds 5 × 37.3 = 186.5.
					m_length += m_text[i].Length * m_fontWidth;
					m_str = m_text[i];
				}
				
				m_msg[i+1].Draw( m_str );
			}
		}
	}
}
