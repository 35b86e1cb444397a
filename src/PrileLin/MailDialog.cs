/*
 * Lets the user register or unregister an email address and a newsletter flag with the server.
 * Open does not show the dialog at once: it requests the stored address, shows the loading
 * indicator and moves to GetAddressIsDone, which refreshes the fields through Open_Init when the
 * request finishes and only then shows the dialog. Proc runs one handler per ProcType. Button 8
 * opens the on-screen keyboard and AddressInputWait checks the input; button 3 sends the
 * SetAddress request that DBIsDone waits on. Each message box is waited out in CoomonDialogWait
 * before returning to Wait or closing. m_is_entry decides whether button 3 registers or
 * unregisters and whether the address and flag can be edited.
 */
using System;

using UnityEngine;
using System.Text;

namespace PrileLin
{
	public class MailDialog : DialogBase
	{
		/// <summary>
		/// Longest tail of the address drawn on button 8. Longer addresses keep only their last 41
		/// characters, so a 50-character address loses its first 9.
		/// </summary>
		private const int MAIL_STR_MAX = 41;
		/// <summary>
		/// Keyboard input of this length or more is refused before sending.
		/// </summary>
		private const int MAIL_SEND_MAX = 255;

		enum ProcType {
			Wait,
			KeyBoad,
			DBIsDone,
			CommonDialog,
			GetAddressIsDone,
			ErrorGetAddress,
		}

		TouchScreenKeyboard m_keyboard;
		NATextMesh	m_titleTextMesh;
		NATextMesh	m_textTextMesh;
		NATextMesh	m_addressTextMesh;
		NATextMesh	m_magazineTextMesh;
		/// <summary>
		/// Newsletter flag sent with the address: 0 hides the check mark on mesh 11, and any other
		/// value shows it.
		/// </summary>
		int 		m_mag_flg;
		/// <summary>
		/// True when the user has an address registered; button 3 then unregisters, and buttons 8
		/// and 9 do nothing.
		/// </summary>
		bool 		m_is_entry;
		string		m_mail_address = string.Empty;
		/// <summary>
		/// Set after a successful send so that closing the message box also closes this dialog with
		/// Yes.
		/// </summary>
		bool 		m_change_entry;
		/// <summary>
		/// Set after a failed send so that closing the message box restores the shown address from
		/// user data.
		/// </summary>
		bool 		m_db_error;

		ProcType m_proc_type;
				
		public MailDialog()
		{
			m_parent.name = typeof(MailDialog).Name + "_parent";
		}
		
		public override void Load (byte count)
		{
			m_layout = new NALayOut();

			m_layout.FileLoad("ui/dialog/dialog_mail", OnButton);
		}
		
		public override bool IsDone (byte count)
		{
			m_layout.Proc();
			return	m_layout.FileWait();
		}

		/// <summary>
		/// Fills the dialog from the cached user record and ends hidden; Open later overwrites the
		/// same fields with the server's answer.
		/// </summary>
		public override void Init ()
		{
			m_mail_address = (DataBase.Inst().User().User().mailaddress);
			// 取れなかった場合はnullがくる
			if(string.IsNullOrEmpty(m_mail_address)) {
				m_mail_address = string.Empty;
			}

			// メアド登録されているかのフラグ
			if(m_mail_address.Length > 0)
			{
				m_is_entry = true;
			}else{
				m_is_entry = false;
			}

			m_mag_flg = (DataBase.Inst().User().User().magflg);

			if(m_mag_flg == 0) {
				m_layout.GetMesh(11).Visible(false);
			} else {
				m_layout.GetMesh(11).Visible(true);
			}

			base.Init();
			m_layout.SetParent( m_parent , LAY_DEPTH );

			m_layout.GetButton( 2 ).TextDraw("とじる");
			m_layout.GetButton( 2 ).TextColor( (int)NATextMesh.ColorType.WHITE );

			//button set, 登録するのかしないのか
			SetEntryText();
			
            // Text meshes are created only on the first Init and reused after that, with only
            // their text redrawn.
            if( m_titleTextMesh == null )
			{
				m_titleTextMesh = new NATextMesh();
				m_titleTextMesh.Anchor( (int)NATextMesh.AnchorType.LEFT_MID );
				m_titleTextMesh.SetPositionToNAMesh ( m_layout.GetMesh(4) , NATextMesh.AnchorType.LEFT_MID , true );
		    	m_titleTextMesh.FontSize( 15f );
			}
		    m_titleTextMesh.FontSize( 15f );
		    m_titleTextMesh.Draw( "メールアドレス登録案内" );
			
			if( m_textTextMesh == null )
			{
				m_textTextMesh = new NATextMesh();
				m_textTextMesh.Anchor( (int)NATextMesh.AnchorType.LEFT_MID );
				m_textTextMesh.SetPositionToNAMesh ( m_layout.GetMesh(5) , NATextMesh.AnchorType.LEFT_MID , true );
		    	m_textTextMesh.FontSize( 13.5f );
			}
		    m_textTextMesh.Draw( "メールアドレスを登録すると、ストーリーと連動して\n彼からメールが届きます。" );

			if( m_addressTextMesh == null )
			{
				m_addressTextMesh = new NATextMesh();
				m_addressTextMesh.Anchor( (int)NATextMesh.AnchorType.LEFT_MID );
				m_addressTextMesh.SetPositionToNAMesh ( m_layout.GetMesh(6) , NATextMesh.AnchorType.LEFT_MID , true );
		    	m_addressTextMesh.FontSize( 12f );
			}
		    m_addressTextMesh.Draw( "あなたのメールアドレス" );

			if( m_magazineTextMesh == null )
			{
				m_magazineTextMesh = new NATextMesh();
				m_magazineTextMesh.Anchor( (int)NATextMesh.AnchorType.LEFT_MID );
				m_magazineTextMesh.SetPositionToNAMesh ( m_layout.GetMesh(7) , NATextMesh.AnchorType.LEFT_MID , true );
		    	m_magazineTextMesh.FontSize( 9.3f );
			}
		    m_magazineTextMesh.Draw( "メールマガジン配信を希望します。" );
			
			string end_text = m_mail_address;
			
			if(end_text.Length > MAIL_STR_MAX) {
				end_text = end_text.Remove (0 , end_text.Length - MAIL_STR_MAX );
			}

			m_layout.GetButton(8).TextDraw( end_text );
			m_layout.GetButton(8).setAnchor( NATextMesh.AnchorType.LEFT_MID );
			m_layout.GetButton(8).TextFontSize( 15f );
			m_layout.GetButton(8).SetTextOffset( new Vector2(15f,0f) );
			
			Close();
		}

		/// <summary>
		/// Runs after the GetAddress request finishes and applies the returned address and flag.
		/// Buttons 8 and 9 are enabled only when an address came back.
		/// </summary>
		private void Open_Init()
		{
			m_mail_address = (DataBase.Inst().GetAddress().GetAddress() );

			// 取れなかった場合はnullがくる
			if(string.IsNullOrEmpty(m_mail_address)) {
				m_mail_address = string.Empty;
			}
			
			// メアド登録されているかのフラグ
			if(m_mail_address.Length > 0)
			{
				m_is_entry = true;
				m_layout.GetButton(8).SetValid(true);
				m_layout.GetButton(9).SetValid(true);
			}else{
				m_is_entry = false;
				m_layout.GetButton(8).SetValid(false);
				m_layout.GetButton(9).SetValid(false);

			}

			string end_text = m_mail_address;
			
			if(end_text.Length > MAIL_STR_MAX) {
				end_text = end_text.Remove (0 , end_text.Length - MAIL_STR_MAX );
			}

			// An empty address clears the button text instead of drawing an empty string.
			if( end_text.Length <= 0 ){
				m_layout.GetButton(8).TextClear();
			}else{
				m_layout.GetButton(8).TextDraw(end_text);
			}
			

			m_mag_flg = (DataBase.Inst().GetAddress().GetMagFlg() );
			
			if(m_mag_flg == 0) {
				m_layout.GetMesh(11).Visible(false);
			} else {
				m_layout.GetMesh(11).Visible(true);
			}

			//button set, 登録するのかしないのか
			SetEntryText();
		}
		
		public override void Release ()
		{
			base.Release ();

			if( m_titleTextMesh != null )
			{
				m_titleTextMesh.Release();
				m_titleTextMesh = null;
			}

			if( m_textTextMesh != null )
			{
				m_textTextMesh.Release();
				m_textTextMesh = null;
			}

			if( m_addressTextMesh != null )
			{
				m_addressTextMesh.Release();
				m_addressTextMesh = null;
			}

			if( m_magazineTextMesh != null )
			{
				m_magazineTextMesh.Release();
				m_magazineTextMesh = null;
			}

			if( m_keyboard != null ){
				m_keyboard = null;
			}
		}

		//---------------------------------
		public override void Proc ()
		{
			// Each state owns the frame, and only Wait pumps the layout and the base dialog.
			switch ( m_proc_type) {
				case ProcType.Wait:
					WaitProc();
					break;
				case ProcType.KeyBoad:
					AddressInputWait();
					break;
				case ProcType.DBIsDone:
				   	DBIsDone();
					break;
			case ProcType.CommonDialog:
					CoomonDialogWait();
					break;
			case ProcType.GetAddressIsDone:
				GetAddressIsDone();
				break;
			case ProcType.ErrorGetAddress:
				ErrorGetAddress();
				break;
			}
		}

		private void WaitProc() {
			if( m_layout != null )
			{
			    m_layout.Proc();
			}
			
			base.Proc ();
		}

		/// <summary>
		/// Returns true only when the UTF-8 byte count equals the character count, which holds only
		/// for ASCII text; "aé" is 3 bytes for 2 characters and fails.
		/// </summary>
		bool isOneByteChar(string str)
		{
			int strLen = Encoding.UTF8.GetBytes(str).Length;

			if(strLen == str.Length) {
				return true;
			}

			return false;
		}

		private void AddressInputWait() {
			// Runs once the keyboard is finished or dismissed, treating both alike. The text is
			// checked in order for length, then Is_PrintStr (true means rejected), then ASCII
			// only, and each failure shows a message box.
			if(m_keyboard.done || !m_keyboard.active ){
				m_keyboard.active = false;

				// 255以上なら登録できない
				if(m_keyboard.text.Length >= MAIL_SEND_MAX) {
					CommonDialog.Inst().Open(CommonDialog.emType.OK , CommonDialog.emSize.Small);
					CommonDialog.Inst().SetText("入力されたメールアドレスは\n送信できません。");
					m_proc_type=ProcType.CommonDialog;
					return;
				}
				// 不正な文字列を弾く
				byte[] strCode = Encoding.UTF8.GetBytes(m_keyboard.text);
				if(NAUtil.Is_PrintStr(strCode) == true) {
					CommonDialog.Inst().Open(CommonDialog.emType.OK , CommonDialog.emSize.Small);
					CommonDialog.Inst().SetText("無効な文字列が含まれています。");
					m_proc_type=ProcType.CommonDialog;
					return;
				}

				if(isOneByteChar(m_keyboard.text) == false) {
					CommonDialog.Inst().Open(CommonDialog.emType.OK , CommonDialog.emSize.Small);
					CommonDialog.Inst().SetText("無効な文字列が含まれています。");
					m_proc_type=ProcType.CommonDialog;
					return;
				}

				// Accepted text replaces the address, but nothing is sent until button 3 is
				// pressed.
				m_mail_address = m_keyboard.text;

				string end_text = m_mail_address;

				if(end_text.Length > MAIL_STR_MAX) {
					end_text = end_text.Remove (0 , end_text.Length - MAIL_STR_MAX );
				}

				if(m_mail_address.Length>0){
					m_layout.GetButton(8).TextDraw( end_text );
					m_layout.GetButton(8).setAnchor( NATextMesh.AnchorType.LEFT_MID );
					m_layout.GetButton(8).TextFontSize( 15f );
					m_layout.GetButton(8).SetTextOffset( new Vector2(15f,0f) );
				}else{
					m_layout.GetButton(8).TextClear();
				}

				 m_proc_type = ProcType.Wait;
			}
		}
		
		private void DBIsDone() {
			// Waits until the request finishes. On error code 0 the registration state flips, and
			// the address cache is updated with the address and flag that were sent.
			if( DataBase.Inst().IsDone(true) ){
				if( DataBase.Inst().ErrorCode() == 0 ){
					CommonDialog.Inst().Open(CommonDialog.emType.OK , CommonDialog.emSize.Small);
					string str = string.Empty;
				if( m_is_entry )
				{
					str = "メールアドレスの登録を解除しました。";
					m_is_entry = false;
				}else{
					str = "確認メールをお送りしました\n。メールの案内にしたがい、\n登録を完了させてください。";
					m_is_entry = true;
				}
				UIUtil.UpdateSetAddressCache(m_mail_address,m_mag_flg);
				CommonDialog.Inst().SetText( str );
					m_change_entry = true;
					m_proc_type = ProcType.CommonDialog;
					
				}else{
					CommonDialog.Inst().Open(CommonDialog.emType.OK , CommonDialog.emSize.Large);
					string errorCode = DataBase.Inst().Error();
					string message = DataBase.Inst().ErrorMsg();
					
					// This one error string gets the invalid-characters message instead of the
					// server's text.
					if( errorCode == "無効なURL" )
					{
						message = "無効な文字列が含まれています。";
					}
					CommonDialog.Inst().SetText( "エラー" , message);
					m_db_error = true;
					m_proc_type = ProcType.CommonDialog;
				}
			}
		}
		
		protected override void OnButton( NAButton button )
		{
			base.OnButton ( button );
			m_id = button.GetVarInt();
			// The close button plays its own sound, and the other buttons share another.
			if( m_id == 2 )
			{
				CommonSE.Inst().Play(CommonSE.SE_TYPE.SE005);
			}else{
				CommonSE.Inst().Play(CommonSE.SE_TYPE.SE001);
			}

			switch( m_id )
			{
			// Opens the privacy page in a web view.
			case 10:
				NAHsp.WebView( "http://hsp.touch.hangame.co.jp/help/legal/privacy.nhn" );
				break;
			case 2 :
				m_result = DialogBase.emResult.Yes;
				Close();
				break;

			// Toggles the newsletter flag and its check mark.
			case 9:
				//登録している場合は変更不可
				if( m_is_entry ) break;
				
				//mag_flg の反転フラグ
				if(m_mag_flg == 0)
				{
					m_mag_flg = 1;
					m_layout.GetMesh(11).Visible(true);
				}else{
					m_mag_flg = 0;
					m_layout.GetMesh(11).Visible(false);
				}
				break;

			case 8:
				//登録している場合は変更不可
				if( m_is_entry ) break;
				
				// Opens the keyboard filled with the current address, and Proc then polls it
				// through AddressInputWait.
				m_keyboard = TouchScreenKeyboard.Open( m_mail_address , TouchScreenKeyboardType.EmailAddress );
				m_proc_type = ProcType.KeyBoad;
				break;

			// Both paths need a non-empty address. When registered, the address is sent as null
			// with flag 0, which DBIsDone reports as unregistration; otherwise the typed address
			// and flag are sent.
			case 3 :		//メール変更ボタン
				if( m_mail_address != null 
				   &&  m_mail_address.Length > 0)
				{
					if( m_is_entry ){
						m_mail_address = null;
						m_mag_flg = 0;
					}
					
					DataBase.Inst().SetAddress().Command( m_mail_address , m_mag_flg );
					
					DataBase.Inst().Access( DataBase.Type.SetAddress , true );
					
					m_proc_type = ProcType.DBIsDone;
				}
				else
				{
					CommonDialog.Inst().Open(CommonDialog.emType.OK , CommonDialog.emSize.Small);
					CommonDialog.Inst().SetText("入力フォームにメールアドレスを\n入力してから登録してください。");
					m_proc_type = ProcType.CommonDialog;
				}
				break;
			}
		}

		void CoomonDialogWait()
		{
			CommonDialog.Inst().Proc();
			
			if( CommonDialog.Inst().Result == DialogBase.emResult.Yes )
			{
				CommonDialog.Inst().Close();

				//メールアドレス変更
				if( m_change_entry )
				{
					// After a successful send, this redraws button 3 for the flipped state and
					// closes with Yes.
					m_change_entry = false;
					SetEntryText();

					m_result = DialogBase.emResult.Yes;
					Close();
					return;
				}

				//DBError
				if( m_db_error )
				{
					// After a failed send, this goes back to the address held in user data.
					m_db_error = false;
					DB_ERROR_CLEAR();
				}

				m_proc_type = ProcType.Wait;
			}
		}

		/// <summary>
		/// Labels button 3 to match m_is_entry. When the user is not registered, it also clears
		/// button 8 and hides the check mark, so an unregistered user starts with the mark hidden
		/// whatever Init or Open_Init set.
		/// </summary>
		void SetEntryText()
		{
			string entry_text = string.Empty;

			if(m_is_entry) {
				entry_text = "メールアドレス\n登録解除";
			} else {
				m_layout.GetButton(8).TextClear();
				m_layout.GetMesh(11).Visible(false);
				entry_text = "メールアドレス\n送信";
			}

			m_layout.GetButton(3).TextDraw( entry_text );
			m_layout.GetButton(3).TextColor( (int)NATextMesh.ColorType.WHITE );
			m_layout.GetButton(3).TextAlign( (int)NATextMesh.AnchorType.CENTER_MID );
		}

		/// <summary>
		/// Restores the address from the cached user record, trimmed to its last 41 characters, or
		/// clears the button when it is null or empty.
		/// </summary>
		void DB_ERROR_CLEAR()
		{
			m_mail_address = (DataBase.Inst().User().User().mailaddress );

			if( m_mail_address != null )
			{
				string end_text = m_mail_address;
				
				if(end_text.Length > MAIL_STR_MAX) {
					end_text = end_text.Remove (0 , end_text.Length - MAIL_STR_MAX );
				}
				
				if( end_text.Length > 0 ){
					m_layout.GetButton(8).TextDraw( end_text );
				}else{
					m_layout.GetButton(8).TextClear();
				}
			}else{
				m_layout.GetButton(8).TextClear();
			}
		}


		/// <summary>
		/// Once GetAddress finishes, this hides the loading indicator, applies the answer and only
		/// then shows the dialog.
		/// </summary>
		void GetAddressIsDone() {
			if(DataBase.Inst().IsDone(true)) {
				Loading.Inst().OFF();
				m_proc_type = ProcType.Wait;
				Open_Init();
				m_stop_se = true;
				base.Open();
			}
		}

		void ErrorGetAddress() {

		}
		
		public override void Close ()
		{
			base.Close ();
		}
		/// <summary>
		/// Clears any earlier result and starts the GetAddress request; GetAddressIsDone shows the
		/// dialog later.
		/// </summary>
		public override void Open ()
		{
			m_result = emResult.None;
			DataBase.Inst().GetAddress().Command(0);
			DataBase.Inst().Access( DataBase.Type.GetAddress , true );
			Loading.Inst().ON(true,true,false);
			m_proc_type = ProcType.GetAddressIsDone;
		}
	}
}
