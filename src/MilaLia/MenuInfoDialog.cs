/*
 * Shows a menu explanation dialog whose four text lines and buttons depend on a Type, and reports
 * the player's choice through m_result. The caller runs Load, polls IsDone, then calls Init, which
 * draws the text for the given type and leaves the dialog closed; Open then shows it and Proc is
 * called every frame. Buttons set m_result directly, except OK on an Invitation dialog. That
 * button sends an invite command to DataBase and moves m_phaseType into a polling state. A failed
 * reply opens the shared CommonDialog error box, and the dialog finishes only after the player
 * accepts that box.
 */
using UnityEngine;
using System.Collections.Generic;


namespace MilaLia
{
	/// <summary>
	/// メニュー説明ダイアログなのよ
	/// </summary>
	public class MenuInfoDialog : PrileLin.DialogBase
	{
		/// <summary>
		/// Number of text meshes Init creates; setText and SetInvitation index slots 0 to 3, so
		/// this must stay at least 4.
		/// </summary>
		private	byte					MESSAGE_NUM_MAX					= 4;
		
		/// <summary>
		/// Invitation figures drawn into slots 2 and 3; they stay 0 until SetInvitation sets them,
		/// so an Invitation dialog built by Init alone shows zeros.
		/// </summary>
		private byte					m_num							= 0;
		private byte					m_ticket						= 0;
		private byte					m_remainder						= 0;

		private List<PrileLin.NATextMesh>			m_textMeshs					= null;
		private Type							m_type							= Type.Nothing;
		/// <summary>
		/// Chooses what Proc does each frame: Wait advances the layout, InviteCommunicateWait polls
		/// DataBase, ErrorDialogWait drives the error box, and Nothing does nothing.
		/// </summary>
		private Phase							m_phaseType						= Phase.Nothing;		
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public					MenuInfoDialog()
		{
		}

		/// <summary>
		/// ロードなのよ。
		/// </summary>
		public					override void	Load( byte count )
		{
			//レイアウトファイルのロード
			m_layout												= new PrileLin.NALayOut();
			// The count argument is ignored; OnButton is registered here as the layout's button
			// callback.
			m_layout.FileLoad( "ui/menuinfo/dialog_ll" ,OnButton ,false );
		}
		
		/// <summary>
		/// ロードが終わったかの確認
		/// </summary>
		public					override	bool	IsDone( byte count )
		{
			// The layout is advanced on every poll, and true is returned once FileWait reports the
			// file loaded; Init must not run before this.
			m_layout.Proc();
			if( m_layout.FileWait() == true ){
				return true;
			}
			return false;
		}		

		/// <summary>
		/// 初期化なのよ
		/// </summary>
		public					void			Init( Type type )
		{
			//親設定
			m_parent.name											= "メニュー";
			// Uses m_layout, so it needs a finished load; 5f is the depth priority given to the
			// layout under the parent.
			m_layout.SetParent( m_parent ,5f );
			
			//テキストメッシュ作成
			m_textMeshs												= new List<PrileLin.NATextMesh>();
			
			// All four meshes are created left-aligned before setText runs, because setText and
			// SetInvitation index them directly.
			for( int i = 0; i < MESSAGE_NUM_MAX; i++ ){
				m_textMeshs.Add( new PrileLin.NATextMesh() );
				m_textMeshs[i].Align( (byte)PrileLin.NATextMesh.AlignType.LEFT );
			}
			
			// m_type must be set before setText, which reads it to pick the content.
			m_type													= type;
			setText();
			
			//一旦閉じるのよ。
			Close();
		}
		
		/// <summary>
		/// 報酬ダイアログのセットアップなのよ。
		/// </summary>
		public					void			SetInvitation( byte num ,byte ticket ,byte remainder )
		{
			// Needs Init to have run, since only slots 2 and 3 are redrawn; for example num 3,
			// ticket 2, remainder 7 draws a line about 3 invites and 2 free tickets, then a line
			// saying 7 more can be invited.
			m_num													= num;
			m_ticket												= ticket;
			m_remainder												= remainder;
			
			string str = string.Format( "{0}人招待してくれたので、\nボイコレ無料券を\n{1}枚プレゼント！",m_num,m_ticket );
			m_textMeshs[2].Draw( str );
			
			str = string.Format( "あと{0}人招待できます。",m_remainder );
			m_textMeshs[3].Draw( str );
		}

		/// <summary>
		/// 終了処理なのよ
		/// </summary>
		public					override void	Release()
		{
			// Each mesh is released and its slot nulled before the list is cleared; a second call
			// finds an empty list and skips the loop.
			if( m_textMeshs != null ){
				for( int i = 0; i < m_textMeshs.Count; i++ ){
					if( m_textMeshs[i] != null ){
						m_textMeshs[i].Release();
						m_textMeshs[i]											= null;
					}
				}

				m_textMeshs.Clear();
			}

			base.Release();
		}

		/// <summary>
		/// 開くのよ
		/// </summary>
		public					void			Open( Type type = Type.Nothing )
		{
			// Passing Type.Nothing keeps the previous type and its drawn text; any other type
			// redraws before showing.
			if( type != Type.Nothing ){
				m_type													= type;
				setText();
			}
			// Clearing the result stops a caller from reading the Yes or No left by the previous
			// opening.
			m_result												= emResult.None;
			m_phaseType												= Phase.Wait;
			base.Open();
		}

		/// <summary>
		/// 閉じるのよ
		/// </summary>
		public					override void	Close()
		{
			base.Close();
		}

		/// <summary>
		/// 毎フレーム呼ばれる処理なのよ
		/// </summary>
		public					override void	Proc()
		{
			base.Proc();
			// m_layout.Proc runs only in the Wait phase, so the layout is not advanced while the
			// invite reply or the error box is pending.
			switch( m_phaseType ){
				//ウエイト中
				case Phase.Wait:
					if( m_layout != null ){
						m_layout.Proc();
					}
					break;
				//招待表
				case Phase.InviteCommunicateWait:
					waitInviteCommunicate();
					break;
				case Phase.ErrorDialogWait:
					waitErrorDialog();
					break;
			}
		}

		/// <summary>
		/// ボタンが押されたときに呼ばれる処理
		/// </summary>
		protected				override void	OnButton( PrileLin.NAButton button )
		{					
			// Button values come from the layout: 2 is OK, 3 is the write button and 4 is the
			// later button.
			int value											= button.GetVarInt();
			switch( value ){
				//OKボタン
				case 2:
					if( m_type == Type.Invitation ){
						// Sends the invitecnt of the first user invite entry, so that entry must
						// exist; the phase change hands control to waitInviteCommunicate on the
						// next Proc.
						DataBase.Inst().Invite().Command( DataBase.Inst().User().Invite()[0].invitecnt );
						DataBase.Inst().Access( DataBase.Type.Invite ,true );
						m_phaseType									= Phase.InviteCommunicateWait;
					} else {
						m_result									= PrileLin.DialogBase.emResult.Yes;
					}
					break;
				//かくボタン
				case 3:
					// Write maps to Yes and later maps to No, so the caller tells them apart by
					// m_result.
					m_result											= PrileLin.DialogBase.emResult.Yes;
					break;
				//あとでボタン
				case 4:
					m_result											= PrileLin.DialogBase.emResult.No;
					break;
			}
		}

		/// <summary>
		/// タイプによって表示を変更
		/// </summary>
		private void setText()
		{
			// Every type starts from OK shown and buttons 3 and 4 hidden, so a dialog reopened
			// with a new type does not keep the review buttons.
			m_layout.GetButton( 2 ).Visible( true );
			m_layout.GetButton( 3 ).Visible( false );
			m_layout.GetButton( 4 ).Visible( false );
			switch( m_type ){
				case Type.ShopInfo0:
				case Type.ShopInfo1:
					m_textMeshs[0].SetPositionToNAMesh( m_layout.GetMesh( 5 ) ,PrileLin.NATextMesh.AnchorType.CENTER_MID ,true );
					m_textMeshs[0].Draw( "ショップとは？" );
					m_textMeshs[0].Parent( m_parent );
					m_textMeshs[1].SetPositionToNAMesh( m_layout.GetMesh( 9 ) ,PrileLin.NATextMesh.AnchorType.LEFT_UP ,true );
					m_textMeshs[1].Draw( "ショップの説明" );
					m_textMeshs[1].Parent( m_parent );

					// Only ShopInfo1 fills slots 2 and 3; ShopInfo0 leaves them as they were.
					if( m_type == Type.ShopInfo1 ){
						m_textMeshs[2].SetPositionToNAMesh( m_layout.GetMesh( 10 ) ,PrileLin.NATextMesh.AnchorType.LEFT_UP ,true );
						m_textMeshs[2].Draw( "理由：○○のため" );
						m_textMeshs[2].Parent( m_parent );
						m_textMeshs[3].SetPositionToNAMesh( m_layout.GetMesh( 10 ) ,PrileLin.NATextMesh.AnchorType.LEFT_UP ,true );
						m_textMeshs[3].Draw( "報酬：○○○○" );
						m_textMeshs[3].Parent( m_parent );
						// Slots 2 and 3 are both placed on layout mesh 10; this moves slot 3 by 35
						// on y so the two lines do not overlap.
						m_textMeshs[3].Move( new Vector2( 0f ,35f ) );
					}
					

					m_layout.GetButton( 2 ).TextDraw( "ＯＫ" );
					m_layout.GetButton( 2 ).TextColor( 1 );
					break;
				case Type.Invitation:
					m_textMeshs[0].SetPositionToNAMesh( m_layout.GetMesh( 5 ) ,PrileLin.NATextMesh.AnchorType.CENTER_MID ,true );
					m_textMeshs[0].Draw( "ボイコレ無料券獲得" );
					m_textMeshs[0].Parent( m_parent );
					m_textMeshs[1].SetPositionToNAMesh( m_layout.GetMesh( 9 ) ,PrileLin.NATextMesh.AnchorType.LEFT_UP ,true );
					m_textMeshs[1].Draw( "友達を招待してくれて\nありがとうっす！\nボイコレ無料券を\nプレゼントするっす！" );
					m_textMeshs[1].Parent( m_parent );
					// Formats from the current field values, which are all 0 until SetInvitation
					// has been called.
					string str = string.Format( "{0}人招待してくれたので、\nボイコレ無料券を\n{1}枚プレゼント！",m_num,m_ticket );
					m_textMeshs[2].FontSize( 13f );
					m_textMeshs[2].SetPositionToNAMesh( m_layout.GetMesh( 10 ) ,PrileLin.NATextMesh.AnchorType.LEFT_UP ,true );
					m_textMeshs[2].Draw( str );
					m_textMeshs[2].Parent( m_parent );
					
					str = string.Format( "あと{0}人招待できます。",m_remainder );
					m_textMeshs[3].FontSize( 13f );
					m_textMeshs[3].SetPositionToNAMesh( m_layout.GetMesh( 10 ) ,PrileLin.NATextMesh.AnchorType.LEFT_UP ,true );
					m_textMeshs[3].Draw( str );
					m_textMeshs[3].Parent( m_parent );
					
					// The Invitation text in slot 2 spans three lines at size 13, so slot 3 is
					// moved 105 on y instead of 35.
					m_textMeshs[3].Move( new Vector2( 0f ,105f ) );

					m_layout.GetButton( 2 ).TextDraw( "ＯＫ" );
					m_layout.GetButton( 2 ).TextColor( 1 );
					break;
				case Type.FinishRead:
					m_textMeshs[0].SetPositionToNAMesh( m_layout.GetMesh( 5 ) ,PrileLin.NATextMesh.AnchorType.CENTER_MID ,true );
					m_textMeshs[0].Draw( "○○○○○獲得" );
					m_textMeshs[0].Parent( m_parent );
					m_textMeshs[1].SetPositionToNAMesh( m_layout.GetMesh( 9 ) ,PrileLin.NATextMesh.AnchorType.LEFT_UP ,true );
					m_textMeshs[1].Draw( "○○○○○をプレゼントしよう。\nこれを使うと通常有料のショップを\n無料で使用することが出来るぞ。" );
					m_textMeshs[1].Parent( m_parent );
					m_textMeshs[2].SetPositionToNAMesh( m_layout.GetMesh( 10 ) ,PrileLin.NATextMesh.AnchorType.LEFT_UP ,true );
					m_textMeshs[2].Draw( "理由：○○のため" );
					m_textMeshs[2].Parent( m_parent );
					m_textMeshs[3].SetPositionToNAMesh( m_layout.GetMesh( 10 ) ,PrileLin.NATextMesh.AnchorType.LEFT_UP ,true );
					m_textMeshs[3].Draw( "報酬：○○○○" );
					m_textMeshs[3].Parent( m_parent );
					m_textMeshs[3].Move( new Vector2( 0f ,35f ) );

					m_layout.GetButton( 2 ).TextDraw( "ＯＫ" );
					m_layout.GetButton( 2 ).TextColor( 1 );
					break;
				case Type.ReviewInfo:
					m_textMeshs[0].SetPositionToNAMesh( m_layout.GetMesh( 5 ) ,PrileLin.NATextMesh.AnchorType.CENTER_MID ,true );
					m_textMeshs[0].Draw( "レビューを書いてみよう" );
					m_textMeshs[0].Parent( m_parent );
					m_textMeshs[1].SetPositionToNAMesh( m_layout.GetMesh( 9 ) ,PrileLin.NATextMesh.AnchorType.LEFT_UP ,true );
					m_textMeshs[1].Draw( "レビューを勧める内容" );
					m_textMeshs[1].Parent( m_parent );

					// The review type hides OK and shows 3 and 4; other types reset them above.
					m_layout.GetButton( 2 ).Visible( false );
					m_layout.GetButton( 3 ).TextDraw( "かく" );
					m_layout.GetButton( 3 ).Visible( true );
					m_layout.GetButton( 4 ).TextDraw( "あとで" );
					m_layout.GetButton( 4 ).Visible( true );
					break;
			}
		}

		/// <summary>
		/// 招待表ダイアログ通信待ち
		/// </summary>
		private void waitInviteCommunicate()
		{
			// Polls each frame until DataBase reports the access finished; error code 0 counts as
			// success.
			if( DataBase.Inst().IsDone( true ) == true ){
				if( DataBase.Inst().ErrorCode() == 0 ){
					// Copies the ticket count returned by the invite access into the user record
					// before reporting Yes.
					DataBase.Inst().User().User().ticket				= DataBase.Inst().Invite().Ticket();
					m_result											= PrileLin.DialogBase.emResult.Yes;
				} else {
					// On failure the flag is set and the error box opens; the player is told to
					// claim the reward later from the menu.
					GameState.INVITE_VISIBLE							= true;
					PrileLin.CommonDialog.Inst().Open( PrileLin.CommonDialog.emType.OK ,PrileLin.CommonDialog.emSize.Large );
					PrileLin.CommonDialog.Inst().SetTextDirect( "エラー" ,"通信に失敗しました。\n通信状態の良い場所でメニュ\nー画面の「報酬再受取ボタン\n」を押して受け取ってくださ\nい。" );
					m_phaseType											= Phase.ErrorDialogWait;
				}
			}
		}

		private void waitErrorDialog()
		{
			PrileLin.CommonDialog.Inst().Proc();
			// Only a Yes from the error box ends the dialog; the invite outcome is still reported
			// as Yes, and the phase returns to Nothing.
			switch( PrileLin.CommonDialog.Inst().Result ){
				case PrileLin.DialogBase.emResult.Yes:
			    	PrileLin.CommonDialog.Inst().Close();
					m_result										= PrileLin.DialogBase.emResult.Yes;
					m_phaseType										= Phase.Nothing;
					break;
			}
		}
		
		/// <summary>
		/// 表示タイプ
		/// </summary>
		public enum Type
		{
			/// <summary>
			/// Nothing doubles as the Open default, meaning keep the current type.
			/// </summary>
			Nothing															,
			ShopInfo0														,//ショップ説明１
			ShopInfo1														,//ショップ説明２
			Invitation														,//招待
	        FinishRead                                                      ,//読み終わり
			ReviewInfo														,//レビュー
		}
		
		/// <summary>
		/// フェーズ
		/// </summary>
		private enum Phase
		{
			Nothing															,//何もしてない
			Wait															,//ウエイト中
			InviteCommunicateWait											,//招待通信中
			ErrorDialogWait													,
			Num																,//終了
		}
	}
}
