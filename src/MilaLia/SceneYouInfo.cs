/*
 * Runs the user profile screen: it shows names, user id, point, ticket and silver counts from the
 * database, and lets the user edit the last and first names with the on-screen keyboard and save
 * them. It also opens a purchase dialog, and before showing a code page it uploads pending story
 * save data. Resources load in three stages through Load and IsDone, and Init fills the UI only
 * after stage 2. From then on everything is a state machine: Proc calls whatever method m_mainFunc
 * holds, and Updata forwards input to the layout, which calls OnButton. Each action then sets
 * m_mainFunc to a waiting method that later hands control back to Updata.
 */
namespace MilaLia {
	using UnityEngine;
	using System.Text;
	using System.Collections.Generic;
	using PrileLin;

	//=============================================================================
	//SceneYouInfo
	//あなたの情報シーン
	//=============================================================================
	public class SceneYouInfo : Scene {
		/// <summary>
		/// Records which name the keyboard is editing, so NameInputWait writes the result to the
		/// matching field and button.
		/// </summary>
		private enum InPutName : int {
			Last,
			First,
		};

		//名前の文字数
		private const int NAME_LEN_MAX	= 5;
		//invcodeの文字数
		private const int INVCODE_MAX	= 9;

		/// <summary>
		/// Set only while a name is being edited; NameInputWait reads its state and text every
		/// frame.
		/// </summary>
		private TouchScreenKeyboard m_keyboard;
		
		//レイアウト
		private NALayOut m_layout = null;
		//GameMoney取得ダイアログ
		private PurchaseGameMoneyDialog m_purchaseDialog = null;
		//mailAPIテスト用ダイアログ
		private MailDialog m_mailDialog = null;

		//苗字ボタン
		private NAButton m_lastNameTextButton;
		//名前ボタン
		private NAButton m_firstNameTextButton;

		//見出しテキスト
		private NATextMesh m_titleTextMesh = null;
		//ポイント数テキスト
		private NATextMesh m_pointTextMesh = null;
		//チケット数テキスト
		private NATextMesh m_ticketTextMesh = null;
		//uid
		private NATextMesh m_codeTextMesh = null;
		//password
		private NATextMesh m_passTextMesh = null;

		//名前を入力中か？
		private InPutName m_input_name;
		//入力中のId
		private int m_id = -1;
		//苗字
		private string m_last_name = string.Empty;
		//名前
		private string m_first_name = string.Empty;
		//invcode
		private string m_invcode = string.Empty;
		/// <summary>
		/// Message frame whose text and visibility come from the invcode master data in Init.
		/// </summary>
		private NAMsgTag m_msg;
		/// <summary>
		/// Story ids queued for upload; SetStorySave takes them from the end.
		/// </summary>
		private List<string> m_lstStoryid;
		/// <summary>
		/// Number of ids still to upload, and also the index plus one of the next id in
		/// m_lstStoryid.
		/// </summary>
		private int m_nSaveRequestNum;
		private System.DateTime m_startTime;

		//=============================================================================
		//SceneYouInfo 
		//コンストラクタ
		//=============================================================================
		public SceneYouInfo(SceneMng scene) {
			m_scene = scene;
		}
		//=============================================================================
		//Load
		//リソースの読み込みを開始する
		//=============================================================================
		public override void Load(byte count) {

			// Each count builds one resource: 0 the layout, whose buttons call OnButton, 1 the
			// purchase dialog and 2 the mail dialog.
			switch (count) {
				case 0:
					m_layout = new NALayOut();
					m_layout.FileLoad("ui/you_info/you_info", new NAButtonFunc(OnButton));
					break;
				case 1:
					m_purchaseDialog = new PurchaseGameMoneyDialog(ref m_scene);
					m_purchaseDialog.Load(0);
					break;
				case 2:
					m_mailDialog = new MailDialog();
					m_mailDialog.Load(0);
					break;
			}
		}

		//=============================================================================
		//IsDone
		//ロードが終わったか？
		//戻り値 : []ロード完了時true[]ロード中	false
		//=============================================================================
		public override bool IsDone(byte count) {
			// Stages 0 and 1 call OneMoreLoad when they finish; stage 2 only returns true.
			switch (count) {
			case 0:
				if (m_layout.FileWait()) {
					m_scene.OneMoreLoad();
					return true;
				}
				break;
			case 1:
				if (m_purchaseDialog.IsDone(0)) {
					m_scene.OneMoreLoad();
					return true;
				}
				break;
			case 2:
				if (m_mailDialog.IsDone(0)) {
					return true;
				}
				break;
			}
			return false;
		}

		//=============================================================================
		//Init
		//初期化
		//=============================================================================
		public override void Init () {

			// The body runs only once the load count reaches 2, so the layout and both dialogs
			// exist before they are used.
			if (m_scene.GetLoadCount() < 2) {
				return;
			}

			//////////////////////////////////////////////////
			// DataBaseから必要な情報を取得する
			//////////////////////////////////////////////////
			UserInfo info = DataBase.Inst().User().User();
			string last_name	= info.lastname;
			string first_name	= info.firstname;
			string invcode		= info.invcode;
			string point		= info.point.ToString();
			string ticket		= info.ticket.ToString();
			string uid			= info.id;

			//////////////////////////////////////////////////
			// 取得したデータを内部変数に保存しておく
			//////////////////////////////////////////////////
			m_last_name		= last_name;
			m_first_name	= first_name;
			// NameInputWait edits these copies and the OK button sends them, so a field left
			// unchanged resends the stored value.
			m_invcode		= invcode;
			
			NADebug.Log("last_name:" + last_name);
			NADebug.Log("first_name:" + first_name);
			NADebug.Log("uid:" + uid);
			NADebug.Log("pt:" + point);
			NADebug.Log("ticket:" + ticket);
			
			//苗字ボタンをセット
			m_lastNameTextButton = m_layout.GetButton(7);
			//名前ボタンをセット
			m_firstNameTextButton = m_layout.GetButton(8);
			
			// Layout button indices 6, 7, 8, 4 and 10 are the OK, last name, first name, code
			// issue and purchase buttons, the same numbers OnButton switches on.
			m_layout.GetButton(6).TextDraw("ＯＫ");
			m_layout.GetButton(6).TextColor(1);
			
			//苗字をセット
			m_layout.GetButton(7).TextFontSize(14.0f);
			m_layout.GetButton(7).TextDraw(last_name);
			
			//名前をセット
			m_layout.GetButton(8).TextFontSize(14.0f);
			m_layout.GetButton(8).TextDraw(first_name);
			
			//引継ぎコード発行ボタン
			m_layout.GetButton(4).TextDraw("引継ぎコード\n発行");
			m_layout.GetButton(4).TextAlign((int)NATextMesh.AlignType.CENTER);
			m_layout.GetButton(4).TextScale(new Vector2(0.9f, 0.9f));
			
			//課金ボタン
			m_layout.GetButton(10).TextDraw(info.silver.ToString());

			//見出しの表示
			if (m_titleTextMesh == null) {
				// Each text mesh is created only when null, so a repeated Init redraws the
				// existing mesh instead of creating another.
				m_titleTextMesh = new NATextMesh();
				m_titleTextMesh.Anchor((int)NATextMesh.AlignType.LEFT);
				m_titleTextMesh.SetPositionToNAMesh(m_layout.GetMesh(2), NATextMesh.AnchorType.LEFT_MID);
				m_titleTextMesh.FontSize(18f);
			}
			string title = TEXTDefine.OTHER_MENU_STR[0];
			m_titleTextMesh.Draw(title);

			//codeの表示
			if (m_codeTextMesh == null) {
				m_codeTextMesh = new NATextMesh();
				m_codeTextMesh.SetPositionToNAMesh(m_layout.GetMesh(13), NATextMesh.AnchorType.CENTER_MID, false);
				m_codeTextMesh.FontSize(14.0f);
			}
			m_codeTextMesh.Draw(uid);

			//ポイント数の表示
			if (m_pointTextMesh == null) {
				m_pointTextMesh = new NATextMesh();
				m_pointTextMesh.SetPositionToNAMesh(m_layout.GetMesh(16), NATextMesh.AnchorType.CENTER_MID);
			}
			m_pointTextMesh.Draw(point);

			//チケット数の表示
			if (m_ticketTextMesh == null) {
				m_ticketTextMesh = new NATextMesh();
				m_ticketTextMesh.SetPositionToNAMesh(m_layout.GetMesh(17), NATextMesh.AnchorType.CENTER_MID);
			}
			m_ticketTextMesh.Draw(ticket);

			// Without invcode master data, dispflg stays 0 and msg stays empty, so the message
			// frame is hidden.
			int dispflg = 0;
			string msg = string.Empty; 
			InvcodeMstr invcode_data = DataBase.Inst().Master().Invcode();
			if (invcode_data != null) {
				dispflg = invcode_data.dispflg;
				msg = invcode_data.msg;
			}
			
			//メッセージフレーム
			m_msg = new NAMsgTag();
			m_msg.Size (10.5f);
			m_msg.Spacing (24.0f);
			m_msg.SetMessage(msg);
			m_msg.Pos(new Vector3(253,386,0));

			if (dispflg == 0) {
				m_msg.Visible(false);
			}

			//メインループ開始
			m_mainFunc = LayoutDataLoadWait;
			
			//mail
			m_mailDialog.Init ();
			
			// The list must exist before PreapreSetStorySave clears and fills it.
			m_lstStoryid = new List<string>();
		}

		//=============================================================================
		//Release
		//解放
		//=============================================================================
		public override void Release () {
			if (m_layout != null) {
				m_layout.Release();
				m_layout = null;
			}
			if (m_mailDialog != null) {
				m_mailDialog.Release();
				m_mailDialog = null;
			}
			if (m_purchaseDialog != null) {
				m_purchaseDialog.Release();
				m_purchaseDialog = null;
			}
			if (m_titleTextMesh != null) {
				m_titleTextMesh.Release();
				m_titleTextMesh = null;
			}
			if (m_pointTextMesh != null) {
				m_pointTextMesh.Release();
				m_pointTextMesh = null;
			}
			if (m_ticketTextMesh != null) {
				m_ticketTextMesh.Release();
				m_ticketTextMesh = null;
			}
			if (m_codeTextMesh != null) {
				m_codeTextMesh.Release();
				m_codeTextMesh = null;
			}
			if (m_msg != null) {
				m_msg.Release();
				m_msg = null;
			}
			if (m_passTextMesh != null) {
				m_passTextMesh.Release();
				m_passTextMesh = null;
			}
			if(m_keyboard != null) {
				m_keyboard = null;
			}
			if(m_lstStoryid != null) {
				m_lstStoryid.Clear ();
				m_lstStoryid = null;
			}
		}

		//=============================================================
		// LayoutDataLoadWait
		//=============================================================
		private void LayoutDataLoadWait() {
			// FadeIn runs in the same frame that the layout reports ready, so the fade starts at
			// once.
			if (m_layout.FileWait()) {
				FadeIn();
			}
		}

		//=============================================================
		// FadeIn
		//=============================================================
		private void FadeIn() {
			m_fade.FadeIn(0);
			m_mainFunc = FadeInWait;
		}

		//=============================================================
		// FadeInWait
		//=============================================================
		private void FadeInWait() {
			// Like the other fade waits, this moves on once EndFlg reports false; from then on
			// Updata drives input.
			if (!m_fade.EndFlg()) {
				m_mainFunc = Updata;

			}
		}

		//=============================================================
		// Updata
		//=============================================================
		private void Updata() {
			// Only the layout is processed here; its buttons reach OnButton, which replaces
			// m_mainFunc with the next state.
			if (m_layout != null) {
				m_layout.Proc();
			}
		}
		

		//=============================================================
		// NameInputWait
		//=============================================================
		private void NameInputWait() {

			//full screenで編集中にシーンが変わるため、キーボードがdoneになる前にアクティブではなくなる
			if (m_keyboard.done || !m_keyboard.active) {

				//シーン切り替え前に、keyboardを閉じる　
				m_keyboard.active= false;

				//5文字を超えるなら、エラー
				if(m_keyboard.text.Length > NAME_LEN_MAX){

					// A name longer than NAME_LEN_MAX (5) characters, counted as UTF-16 units, is
					// rejected and the stored name stays as it was; six characters fail, while
					// exactly five pass.
					CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Small);
					CommonDialog.Inst().SetText("5文字以上に設定できません。");
					m_mainFunc = ErrorDialogWait;
					return;
				}

				// The text is checked as UTF-8 bytes, and a true result from Is_PrintStr rejects
				// the input the same way.
				byte[] prhas_str = System.Text.Encoding.UTF8.GetBytes(m_keyboard.text);
				if(NAUtil.Is_PrintStr( prhas_str ) == true) {

					CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Small);
					CommonDialog.Inst().SetText("無効な文字列が含まれています。");
					m_mainFunc = ErrorDialogWait;
					return;
				}

				//苗字入力中なら
				if (m_input_name == InPutName.Last)	{
					// An empty entry is accepted here and only clears the button; the OK handler
					// is what refuses empty names.
					m_last_name = m_keyboard.text;
					NADebug.Log("m_last_name:" + m_last_name);
					if (m_last_name.Length > 0)	{
						m_lastNameTextButton.TextDraw(m_last_name);
						
					} else {
						m_lastNameTextButton.TextClear();
					}
				
				}
				//名前入力中なら
				else if (m_input_name == InPutName.First) {

					m_first_name = m_keyboard.text;
					NADebug.Log("m_first_name:" + m_first_name);
					if (m_first_name.Length > 0) {
						m_firstNameTextButton.TextDraw(m_first_name);			
					} else {
						m_firstNameTextButton.TextClear();
					}
				}

				// Control returns to Updata only for accepted input; rejected input goes through
				// ErrorDialogWait, which also ends in Updata.
				m_mainFunc = Updata;
			}
		}
		//=============================================================
		// PreapreSetStorySave
		//=============================================================
		private void PreapreSetStorySave() {
			
			// When no upload is pending, the code page is shown directly and the pending flag is
			// cleared.
			if(NAUtil.getSaveDataUpdate() == true) {

				List<StoryMst> lstStoryMst = DataBase.Inst().Master().Story();
				StoryMst 	   pStoryMst = null;
				
				m_lstStoryid.Clear ();
				m_nSaveRequestNum = 0;
				
				for (int iCnt = 0; iCnt < lstStoryMst.Count; iCnt++) {
					
					// Only stories whose storytype is 0 or 1 contribute ids, one for each entry in
					// their storyList.
					if((lstStoryMst[iCnt].storytype == 0) ||
					   (lstStoryMst[iCnt].storytype == 1)) {
						
						pStoryMst = lstStoryMst[iCnt];
						
						foreach (StoryList list in pStoryMst.storyList.Values)
						{
							m_lstStoryid.Add(list.id);
							// After the loop the count equals the list size: two stories with 3
							// and 2 entries give 5.
							m_nSaveRequestNum = m_nSaveRequestNum + 1;
						}
					}
				}
				
				// Loading stays on through the whole upload and is turned off in
				// PrepareDispCodePage or on an error.
				Loading.Inst().ON (true, true, true);
				
				m_startTime = System.DateTime.Now;
				m_mainFunc = SetStorySave;
			}
			else {
				//すべてのデータ保存済み
				NAHsp.DispCodePage();
				m_mainFunc =  Updata;
				NAUtil.setSaveDataUpdate(false);
			}
		}
		//=============================================================
		// SetStorySave
		//=============================================================
		private void SetStorySave() {

			if(m_nSaveRequestNum > 0) {

				// Ids are taken from the end, so a list [a, b, c] is handled in the order c, b, a.
				string a_storyid = m_lstStoryid[m_nSaveRequestNum - 1];

				NAFileSave.Inst().setSaveDataToDB(a_storyid);
				NAFileSave.Inst().ScriptMemoryLoad(a_storyid);
				
				// A save is sent only if it has data, has a part above 1 or is finished; otherwise
				// the id is skipped without a request.
				if(	(NAFileSave.Inst().getSaveData().Length > 0) ||
				   	(NAFileSave.Inst().getSavePart() > 1) || 
				   	(NAFileSave.Inst().getFinish() == true)) {
					
					DataBase.Inst().SetStorySave().Command(a_storyid,
					                                       NAFileSave.Inst().getSaveNo(), 
					                                       NAFileSave.Inst().getSavePart(),
					                                       NAFileSave.Inst().getSaveBranch(),
					                                       NAFileSave.Inst().getSaveData(),
					                                       NAFileSave.Inst().getFinish(),
														   NAFileSave.Inst().getMemories());

					// IsSetStorySaveDone polls this request and lowers the count only on success.
					DataBase.Inst().Access(DataBase.Type.SetStorySave);
					m_mainFunc = IsSetStorySaveDone;
					return;
				}
				else {
					m_nSaveRequestNum = m_nSaveRequestNum - 1;
				}
			}
			
			// Skipped ids advance one per frame; when the list is empty, control goes straight to
			// PrepareDispCodePage.
			if(m_nSaveRequestNum > 0) {
				m_mainFunc = SetStorySave;
			}
			else {
				m_mainFunc = PrepareDispCodePage;
			}
		}
		//=============================================================
		// IsSetStorySaveDone
		//=============================================================
		private void IsSetStorySaveDone() {

			if (DataBase.Inst().IsDone()) {

				if(DataBase.Inst().ErrorCode() == 0) {

					m_nSaveRequestNum = m_nSaveRequestNum - 1;
					
					if(m_nSaveRequestNum > 0) {
						m_mainFunc = SetStorySave;
					}
					else {
						m_mainFunc = PrepareDispCodePage;
					}
					
				} else {
					
					// On error the remaining ids are not sent and the pending flag is not cleared
					// here; PreapreSetStorySave rebuilds the list from scratch when it runs again.
					Loading.Inst().OFF();
					CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
					
					string code = DataBase.Inst().Error();
					string msg = DataBase.Inst().ErrorMsg();
					// This error code gets a fixed message in place of the one from the database.
					if (code == "無効なURL") {
						msg = "無効な文字列が含まれています。";
					}
					CommonDialog.Inst().SetText ("エラー", msg);
					m_mainFunc = ErrorDialogWait;
				}
			}
		}
		//=============================================================
		// IsDBDone
		//=============================================================
		private void IsDBDone() {

			//ロードが完了したら
			if (DataBase.Inst().IsDone(true))	{
				// On success, the cached user info is updated with the names and invcode just
				// sent, and ErrorDialogWait is reused to show the confirmation.
				if (DataBase.Inst().ErrorCode() == 0) {
					//キャッシュに最新情報を入れておく
					UIUtil.UpdateUserInfoCache(m_last_name, m_first_name, m_invcode);
					
					CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Small);
					CommonDialog.Inst().SetText("苗字、名前を保存しました。");
					m_mainFunc = ErrorDialogWait;

				} else {
					CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
					
					string code = DataBase.Inst().Error();
					string msg = DataBase.Inst().ErrorMsg();
					if (code == "無効なURL") {
						msg = "無効な文字列が含まれています。";
					}
					CommonDialog.Inst().SetText ("エラー", msg);
					m_mainFunc = ErrorDialogWait;
				}
			}
		}
		//=============================================================
		// PrepareDispCodePage
		//=============================================================
		private void PrepareDispCodePage() {

			System.DateTime end		= System.DateTime.Now;
			System.TimeSpan diff	= end - m_startTime;

			// Reached after every queued id has been sent or skipped; clearing the flag means the
			// next press shows the code page without uploading.
			Loading.Inst().OFF();
			
			NAHsp.DispCodePage();
			m_mainFunc = Updata;
			
			NAUtil.setSaveDataUpdate(false);
		}

		//=============================================================
		// ErrorDialogWait
		//=============================================================
		private void ErrorDialogWait() {
			CommonDialog.Inst().Proc();
			// Any result other than Yes keeps this state, so the dialog is processed every frame
			// until it is confirmed.
			switch (CommonDialog.Inst().Result) {
				case DialogBase.emResult.Yes:
					CommonDialog.Inst().Close();
					m_mainFunc = Updata;
					break;
			}
		}

		//=============================================================
		// mail dialogwaiut
		//=============================================================
		private void MailDialogWait() {
			m_mailDialog.Proc();
			switch (m_mailDialog.Result) {
				case DialogBase.emResult.Yes:
					m_mailDialog.Close();
					m_mainFunc = Updata;
					break;
			}
		}

		//=============================================================
		// 課金ダイアログ終了待ち
		//=============================================================
		private void PurchaseDialogWait() {
			m_purchaseDialog.Proc();
			switch (m_purchaseDialog.Result) {
				case DialogBase.emResult.Yes:
					//銀チケットの更新
					UserInfo info = DataBase.Inst().User().User();
					// A purchase can change the balances, so silver, point and ticket are read
					// again from the database before the dialog closes.
					m_layout.GetButton(10).TextDraw(info.silver.ToString());

					string point		= info.point.ToString();
					string ticket		= info.ticket.ToString();
					m_pointTextMesh.Draw(point);
					m_ticketTextMesh.Draw(ticket);

					m_purchaseDialog.Close();

					m_mainFunc = Updata;
					break;
			}
		}

		//=============================================================
		// Change
		//=============================================================
		public void Change() {
			// With m_mainFunc null, Proc does nothing.
			m_mainFunc = null;
		}

		//=============================================================
		// Proc
		//=============================================================
		public override void Proc() {
			if (m_mainFunc != null) {
				m_mainFunc();
			}
		}

		//=============================================================
		// FadeOut
		//=============================================================
		private void FadeOut() {
			m_fade.FadeOut(0);
			m_mainFunc = FadeOutWait;
		}
		//=============================================================
		// FadeOutWait
		//=============================================================
		private void FadeOutWait() {
			// Changes to SceneOther once EndFlg reports false.
			if (!m_fade.EndFlg()) {
				m_scene.ChangeScene(new SceneOther(m_scene));
			}
		}

		//=============================================================
		//ボタンが押された時に呼び出される
		//=============================================================
		private void	OnButton(NAButton button){

			// The var int decides both the sound and the action: id 3 plays SE003 and every other
			// id plays SE001.
			m_id = button.GetVarInt();

			//戻るボタン
			if (m_id == 3) {
				CommonSE.Inst().Play(CommonSE.SE_TYPE.SE003);
			}
			//OKボタンの時
			else if(m_id == 6 || m_id == 4) {
				CommonSE.Inst().Play(CommonSE.SE_TYPE.SE001);
			}
			else if (m_id == 7 || m_id == 8) {
				CommonSE.Inst().Play(CommonSE.SE_TYPE.SE001);
			}
			else {
				CommonSE.Inst().Play(CommonSE.SE_TYPE.SE001);
			}

			switch (m_id) {

				//戻るボタン
				case 3:
				{
					m_mainFunc = FadeOut;
				}
					break;

				//苗字 入力
				case 7:

					m_input_name = InPutName.Last;
					// The keyboard opens filled with the current value, and NameInputWait takes
					// over until it finishes.
					m_keyboard = TouchScreenKeyboard.Open(m_last_name);
					m_mainFunc = NameInputWait;
					break;
					
				//名前 入力
				case 8:

					m_input_name = InPutName.First;
					m_keyboard = TouchScreenKeyboard.Open(m_first_name);
					m_mainFunc = NameInputWait;
					break;

				//引継ぎコード発行
				case 4: 
				{
					// When paused, login comes first, and HspLoginWait goes on to the save upload
					// only on success.
					if (GameState.GetPause()) {
						NAHsp.Login();
						m_mainFunc = HspLoginWait;
						Loading.Inst().ON(true, true, false);
					} else {
						m_mainFunc = PreapreSetStorySave;
					}
				}
					break;

				//課金
				case 10:
					m_purchaseDialog.Open(PurchaseGameMoneyDialog.emType.Normal);
					m_mainFunc = PurchaseDialogWait;
					break;

				//ＯＫ 
				case 6: {
					//空文字列の時
					if (m_last_name == string.Empty || m_first_name == string.Empty) {

						CommonDialog.Inst().Open (CommonDialog.emType.OK, CommonDialog.emSize.Small);
						CommonDialog.Inst().SetText("苗字、名前は必ず入力して下さい。");
						m_mainFunc = ErrorDialogWait;
						
					} else {
						
						// Reached only when both names are non-empty; the stored invcode is sent
						// with them, and IsDBDone waits for the reply.
						DataBase.Inst().SetName().Command (m_last_name, m_first_name,
						                                   m_invcode);//引継ぎコードもセットしておく
						DataBase.Inst().Access(DataBase.Type.SetName, true);
						m_mainFunc = IsDBDone;
					}
				}
					break;
			}
		}

		
		/// <summary>
		/// Waits for the login started by the code issue button; success clears the pause, so later
		/// presses skip the login.
		/// </summary>
		private void HspLoginWait() {
			// Loading is turned off once a login result exists, whether it succeeded or failed.
			if (NAHsp.LoginFlg()) {
				Loading.Inst().OFF();

				if (NAHsp.LoginSuccessFlg(true)) {
					//HspSDKログインに成功した場合はポーズ解除しておく
					GameState.SetPause(false);
					m_mainFunc = PreapreSetStorySave;
				}
				else
				{
					CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
					CommonDialog.Inst().SetTextDirect("エラー", "通信に失敗しました。");
					m_mainFunc = ErrorDialogWait;
				}
			}
		}

	}
}
