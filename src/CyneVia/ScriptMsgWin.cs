/*
 * Builds the message window: two window meshes and nine buttons under one parent GameObject,
 * placed from tables indexed by the Button enum and by the layout type set with tag 11. Button
 * callbacks write m_buttonID, which the owner reads through ButtonID after each Proc; Proc also
 * clears that ID, updates the buttons and runs one pending shake step. Tag 14 queues a shake that
 * becomes a GoKit tween along a spline of offsets, and m_flg is false while it runs, so EndFlg
 * reports whether the window is at rest. showMenu switches between the closed menu button and the
 * open set of menu buttons.
 */
using System;
using DD;
using PrileLin;
using UnityEngine;

namespace CyneVia
{
	public class ScriptMsgWin {
	
		/// <summary>
		/// Each value is the button's index in m_button, ButtonPos and ButtonRect and the int
		/// stored with SetVarInt; MAX sizes the arrays and is also the ID reported for a plain tap.
		/// </summary>
		public enum Button
		{
			Send,
			Fold,
			Menuopen,
			Menuclose,
			Save,
			Option,
			End,
			Skip,
			Hist,
			
			MAX
		};
		
		CommonFunc		m_stepFunc;
		GameObject		m_parent;
		NAMesh[]		m_mesh = new NAMesh[2];
		NAButton[]		m_button = new NAButton[( int )Button.MAX];
		GoTween			m_tweens;
		Vector3			m_pos;
		bool			m_flg;
		int				m_type;
		float			m_width;
		byte			m_cnt;
		float			m_speed;
		int				m_buttonID;
		bool			m_tapFlg;
		bool			m_dicFlg;
		bool			m_menuFlg;
		
		float PRIORITY = 7;
		
		/// <summary>
		/// Indexed [layout type][mesh]; both layouts hold the same values.
		/// </summary>
		Vector2[][] WinPos = {
			// 3人用
			new Vector2[] {
				new Vector2( 125, 488 ),
				new Vector2( 125, 449 ),
			},
			// 4人用
			new Vector2[] {
				new Vector2( 125, 488 ),
				new Vector2( 125, 449 ),
			},
		};
		
		Vector2[] ButtonPos = {
			new Vector2( 931, 450 ),
			new Vector2( 802, 450 ),
			new Vector2( 931, 542 ),
			new Vector2( 931, 542 ),
			new Vector2( 931, 358 ),
			new Vector2( 931, 266 ),
			new Vector2( 931, 174 ),
			new Vector2( 931, 82 ),
			new Vector2( 155, 575 ),
		};
		
		Rect[][] WinRect = {
			// 3人用
			new Rect[] {
				new Rect( 1, 833, 805, 144 ),
				new Rect( 623, 197, 269, 47 ),
			},
			// 4人用
			new Rect[] {
				new Rect( 1, 833, 805, 144 ),
				new Rect( 623, 197, 269, 47 ),
			},
		};
		
		/// <summary>
		/// One row per Button value: the first two rects go to NAButtonTap and the third is the
		/// ButtonNG image.
		/// </summary>
		Rect[][] ButtonRect = {
			new Rect[] {	// 送る
				new Rect( 529, 99, 91, 91 ),
				new Rect( 529, 1, 91, 91 ),
				new Rect( 529, 197, 91, 91 ),
			},
			new Rect[] {	// 折りたたむ
				new Rect( 783, 68, 116, 34 ),
				new Rect( 783, 3, 116, 34 ),
				new Rect( 783, 134, 116, 34 ),
			},
			new Rect[] {	// メニュー開く
				new Rect( 433, 99, 91, 91 ),
				new Rect( 433, 1, 91, 91 ),
				new Rect( 433, 197, 91, 91 ),
			},
			new Rect[] {	// メニュー閉じる
				new Rect( 929, 99, 91, 91 ),
				new Rect( 929, 1, 91, 91 ),
				new Rect( 929, 197, 91, 91 ),
			},
			new Rect[] {	// 記録
				new Rect( 929, 835, 91, 91 ),
				new Rect( 929, 737, 91, 91 ),
				new Rect( 929, 933, 91, 91 ),
			},
			new Rect[] {	// 設定
				new Rect( 833, 835, 91, 91 ),
				new Rect( 833, 737, 91, 91 ),
				new Rect( 833, 933, 91, 91 ),
			},
			new Rect[] {	// タイトルへ
				new Rect( 929, 539, 91, 91 ),
				new Rect( 929, 441, 91, 91 ),
				new Rect( 929, 637, 91, 91 ),
			},
			new Rect[] {	// スキップ
				new Rect( 857, 539, 68, 91 ),
				new Rect( 857, 441, 68, 91 ),
				new Rect( 857, 637, 68, 91 ),
			},
			
			new Rect[] {	// ログ
				new Rect( 720, 248, 96, 40 ),
				new Rect( 624, 248, 96, 40 ),
				new Rect( 816, 248, 96, 40 ),
			},
		};
		
		//　コンストラクタ
		public ScriptMsgWin () {
			m_flg			= true;
			m_width			= 0;
			m_cnt			= 0;
			m_speed			= 0;
			m_buttonID		= -1;
			m_tapFlg		= false;
			m_dicFlg		= false;
			m_menuFlg		= false;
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
			
			for( int i = 0; i < m_button.Length; ++i ) {
				if( m_button[i] != null ) {
					m_button[i].Release();
					m_button[i] = null;
				}
			}
			
			for( int i = 0; i < m_mesh.Length; ++i ) {
				if( m_mesh[i] != null ) {
					m_mesh[i].Release();
					m_mesh[i] = null;
				}
			}
			
			if( m_parent != null ) {
				GameObject.Destroy( m_parent );
				m_parent = null;
			}
		}
		
		/*
		 * 読み込み
		 */
		public void Load( Material mat ) {
			
			// 親
			m_parent = new GameObject("メッセージウィンドウ");
			
			for( int i = 0; i < m_mesh.Length; ++i ) {
				m_mesh[i] = new NAMesh();
				// m_type is 0 here, because only tag 11 sets it and that tag needs the meshes
				// built by this loop.
				m_mesh[i].SetMesh( mat, WinRect[m_type][i].width, WinRect[m_type][i].height );
				m_mesh[i].UV( WinRect[m_type][i] );
				m_mesh[i].Pos( WinPos[m_type][i] );
				// The meshes sit at Z 0 and 0.01 and the buttons start at 0.03, so no two share a
				// depth under a parent placed at Z = PRIORITY.
				m_mesh[i].PosZ( i * 0.01f );
				m_mesh[i].Parent( m_parent );
			}
			
			for(int i = 0 ; i < m_button.Length ; i ++ ){
				m_button[i] = new NAButton();
				//ボタンタップを初期化 // Listener
				m_button[i].NAButtonTap( string.Empty, 
										mat, 
										ButtonPos[i], 
										ButtonRect[i][0],
										ButtonRect[i][1], 
										new NAButtonFunc( OnTap ) ,
										new NAButtonFunc( OnButton ) 
										);
				
				//ボタンが押せない状態
				m_button[i].ButtonNG( ButtonRect[i][2] );
				
				//ボタンに関数を送る
				m_button[i].SetVarInt( i );
				
				//送るメッセージはオートなので一旦無効する
				if(i == 0)
					m_button[i].AnimLock(true); //ボタンとしてアニメさせない
				
				//z軸を調整
				m_button[i].PosZ( (i + 3) * 0.01f);
				m_button[i].Parent( m_parent );
			}
			
			m_parent.transform.localPosition = new Vector3( 0.0f, 0.0f, PRIORITY ) ;
			// Must run after the buttons exist; the window starts with the menu closed.
			showMenu(false);
		}
		
		/*
		 * タグ処理
		 */
		public void TagType( int type, string[] text ) {
			switch( type ) {
				case 11:
					// Needs Load first. text[1] picks layout 0 or 1, and the existing meshes are
					// resized, re-mapped and moved rather than rebuilt.
					m_type = int.Parse( text[1] );
					for( int i = 0; i < m_mesh.Length; ++i ) {
						m_mesh[i].Size( new Rect( 0, 0, WinRect[m_type][i].width, WinRect[m_type][i].height ) );
						m_mesh[i].UV( WinRect[m_type][i] );
						m_mesh[i].Pos( WinPos[m_type][i] );
					}
					break;
				case 12: {
						// Only the value 1 shows; any other number hides.
						bool flg = byte.Parse( text[1] ) == 1 ? true : false;
						m_parent.SetActiveRecursively( flg );
						break;
					}
				case 13: {
						bool flg = byte.Parse( text[1] ) == 1 ? true : false;
						m_mesh[1].Visible( flg );
						break;
					}
				// Only the shake function is chosen here, and it runs on the next Proc after
				// width, count and speed below are set. For example, values 1, 5, 2, 0.1 shake
				// left and right by 5, twice, over 0.2 s.
				case 14:
					// タイプ
					EffectType( byte.Parse( text[1] ) );
					
					// 振れ幅
					m_width = float.Parse( text[2] );

					// 振動
					m_cnt = byte.Parse( text[3] );
					
					// 速度
					m_speed = float.Parse( text[4] );
					break;
			}
		}
		
		/*
		 * 終了フラグ
		 */
		public bool EndFlg() {
			return m_flg;
		}
		
		/**
		 * メニュー操作フラグ
		 */
		public bool MenuFlg(){
			return m_menuFlg;
		}
		
		/** ボタン
		 */
		public int ButtonID() {
			return m_buttonID;
		}

		
		//メニューオープン状態をセット
		//※isEnable もセットするので無効かも
		public void showMenu( bool bShow ) {
			// Every button here gets SetValid with the opposite of its visibility; Skip is always
			// hidden but kept SetValid(true).
			m_menuFlg = bShow;
			m_button[(int)Button.Menuopen].Visible( !bShow );
			m_button[(int)Button.Menuopen].SetValid( bShow );
			
			m_button[(int)Button.Menuclose].Visible( bShow );
			m_button[(int)Button.Menuclose].SetValid( !bShow );
			
			for(int c = (int)Button.Save ; c <= (int)Button.Skip ; c++ ){
				if(  c ==(int)Button.Skip ){
					m_button[c].Visible( false );
					m_button[c].SetValid( true );
				}
				else{
					m_button[c].Visible( bShow );
					m_button[c].SetValid( !bShow );
					
					if( bShow && c == (int)Button.Save ){
						// When the menu opens for memories or ticket play, or for a Mini, Sample
						// or Extra story, Save is given type 2, the same type MenuButton uses
						// alongside AnimLock.
						COMMDefine.StoryType storyType = NAUtil.CheckStoryType( GameState.GetScriptPlayData().label );
						if( GameState.GetScriptPlayData().fromMemories || GameState.GetScriptPlayData().ticketType ||
							storyType == COMMDefine.StoryType.Mini || storyType == COMMDefine.StoryType.Sample || storyType == COMMDefine.StoryType.Extra ){
							m_button[c].SetValid( true );
							m_button[c].ButtonType(2);	//押せないやつに
						}
					}
				}
			}

			m_button[(int)Button.Skip].Visible(false);
			m_button[(int)Button.Skip].SetValid( true );	//制御にタッチするから有効にしておく
		}
		
		/*
		 * 更新処理
		 */
		public void Proc() {
			// A released finger ends the hold that keeps the tap ID alive.
			if( NATouch.GetAction( NATouch.FINGER1 ) == NATouch.ACTION_END ) {
				m_tapFlg = false;
			}
		
			// 連続性をなくす
			if( m_tapFlg == false && m_dicFlg == false ) {
				m_buttonID = -1;
			}
			
			//親で持ってるボタンを更新
			for( int i = 0; i < m_button.Length; ++i ) {
				if( m_button[i] != null ) {
					// Button callbacks fire inside these Proc calls, so OnTap and OnButton run
					// after the reset above, and their ID is what ButtonID returns next.
					m_button[i].Proc();
				}
			}
			
			//ウィンドウの振動制御
			if( m_stepFunc != null ) {
				m_stepFunc();
			}
			// Cleared last, so the Hist ID from setDictionaryMode outlasts exactly one Proc.
			m_dicFlg = false;
		}
		
		//送るボタンの表示設定
		public void SendButton( byte type ) {
			m_button[0].ButtonType( type );
		}
		
		// メニューボタンの表示設定
		public void MenuButton( bool flg ) {
			if( flg == false ) {
				// false gives type 0 with animation; true gives type 2 with animation locked.
				m_button[(int)Button.Menuopen].AnimLock( false );
				m_button[(int)Button.Menuopen].ButtonType( 0 );
			} else {
				m_button[(int)Button.Menuopen].AnimLock( true );
				m_button[(int)Button.Menuopen].ButtonType( 2 );
			}
		}
		
		/*
		 * 表示フラグ
		 */
		public void Visible( bool flg ) {
			m_parent.SetActiveRecursively( flg );
		}
		
		/*
		 * エフェクト
		 */
		void EffectType( byte type ) {
			switch( type ) {
				case 0:
					m_stepFunc = new CommonFunc( ShakeRundom );
					break;
				case 1:
					m_stepFunc = new CommonFunc( ShakeLeftRight );
					break;
				case 2:
					m_stepFunc = new CommonFunc( ShakeUpDown );
					break;
			}
		}
		
		/*
		 * ランダム振動
		 */
		void ShakeRundom() {
			
			// m_stepFunc stays set, so this check and its log repeat on every Proc until the speed
			// changes.
			if( m_speed == 0 ) {
				NADebug.Log( "スピード0は無理です" );
				return;
			}
			
			m_flg = false;
			// 3 × m_cnt points in all: m_cnt 2 gives five random offsets within ±m_width, then a
			// sixth point back at the start.
			int cnt = 3 * m_cnt - 1;
			Vector2	pos = m_parent.transform.localPosition;
			Vector3[] path = new Vector3[cnt+1];
			for( int i = 0; i < cnt; ++i ) {
				path[i].Set( pos.x + UnityEngine.Random.Range( -m_width, m_width ), pos.y + UnityEngine.Random.Range( -m_width, m_width ), PRIORITY );
			}
			path[cnt].Set( pos.x, pos.y, PRIORITY );
			m_pos.Set( pos.x, pos.y, PRIORITY );
			
			GoSpline spline = new GoSpline( path );
			// The duration is m_speed per shake times the count, for example 0.1 × 2 = 0.2 s.
			m_tweens = new GoTween( m_parent.transform,
									m_speed * m_cnt,
									new GoTweenConfig().setEaseType( GoEaseType.Linear )
									.positionPath( spline, false )
									.onComplete( CompleteEnd ) );
			Go.addTween( m_tweens );
			
			// Cleared so the tween starts only once per tag.
			m_stepFunc = null;
		}
		
		/*
		 * 左右振動
		 */
		void ShakeLeftRight() {
			
			if( m_speed == 0 ) {
				NADebug.Log( "スピード0は無理です" );
				return;
			}
			
			m_flg = false;
			Vector2	pos = m_parent.transform.localPosition;
			Vector3[] path = new Vector3[m_cnt * 3];
			// Each shake goes right, left, then back to centre: width 5 and m_cnt 2 give +5, −5,
			// 0, +5, −5, 0 on x.
			for( int i = 0; i< m_cnt; ++i ) {
				path[i*3].Set( pos.x + m_width, pos.y, PRIORITY );
				path[i*3+1].Set( pos.x - m_width, pos.y, PRIORITY );
				path[i*3+2].Set( pos.x, pos.y, PRIORITY );
			}
			m_pos.Set( pos.x, pos.y, PRIORITY );
			
			GoSpline spline = new GoSpline( path );
			m_tweens = new GoTween( m_parent.transform,
									m_speed * m_cnt,
									new GoTweenConfig().setEaseType( GoEaseType.Linear )
									.positionPath( spline, false )
									.onComplete( CompleteEnd ) );
			Go.addTween( m_tweens );
			
			m_stepFunc = null;
		}
		
		/*
		 * 上下振動
		 */
		void ShakeUpDown() {
			
			if( m_speed == 0 ) {
				NADebug.Log( "スピード0は無理です" );
				return;
			}
			
			m_flg = false;
			Vector2	pos = m_parent.transform.localPosition;
			Vector3[] path = new Vector3[m_cnt * 3];
			// The same three-point pattern, on y.
			for( int i = 0; i< m_cnt; ++i ) {
				path[i*3].Set( pos.x, pos.y + m_width, PRIORITY );
				path[i*3+1].Set( pos.x, pos.y - m_width, PRIORITY );
				path[i*3+2].Set( pos.x, pos.y, PRIORITY );
			}
			m_pos.Set( pos.x, pos.y, PRIORITY );
			
			GoSpline spline = new GoSpline( path );
			m_tweens = new GoTween( m_parent.transform,
									m_speed * m_cnt,
									new GoTweenConfig().setEaseType( GoEaseType.Linear )
									.positionPath( spline, false )
									.onComplete( CompleteEnd ) );
			Go.addTween( m_tweens );
			
			m_stepFunc = null;
		}
		
		/*
		 * 振動終了コールバック
		 */
		void CompleteEnd( AbstractGoTween state )
		{
			m_flg = true;
			// Puts the window back at the start point saved when the tween began.
			m_parent.transform.position = m_pos;
		}

		/*
		 * タップコールバック
		 */
		void OnTap( NAButton button )
		{
			m_tapFlg = true;
			// A plain tap reports MAX rather than a button index.
			m_buttonID = ( int )Button.MAX;
		}
		
		/*
		 * ボタンが押された時の関数
		 */
		void OnButton( NAButton button )
		{
			m_buttonID = button.GetVarInt();
			
			// Every press except Fold plays the sound effect.
			if( m_buttonID != ( int )Button.Fold ) {
				CommonSE.Inst().Play( CommonSE.SE_TYPE.SE001 );
			}
		}
		
		/*
		 * テキストログ呼び出し
		 */
		public void setDictionaryMode()
		{
			// m_dicFlg keeps this ID from being reset by the next Proc.
			m_buttonID = ( int )Button.Hist;
			m_dicFlg = true;
			
			CommonSE.Inst().Play( CommonSE.SE_TYPE.SE001 );
		}
	}
}
