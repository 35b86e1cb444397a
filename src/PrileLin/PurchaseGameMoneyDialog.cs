/*
 * Runs the dialog for buying G. The layout loads over two frames through Load and IsDone, and Init
 * draws the five G and price slots and then closes the dialog at once. Open starts a chain that
 * Proc drives one phase per frame: an alert view, fetching product data, and checking the products
 * with NAKPController before the dialog is shown. Tapping a slot checks sales and maintenance,
 * logs in to HSP and compares member numbers. If the number changed, the app restarts through a
 * fade and scene change; otherwise the purchase runs and the bought G is added to the cached
 * silver.
 */
using System.Collections.Generic;

namespace PrileLin
{

	public class PurchaseGameMoneyDialog : DialogBase
	{
		/// <summary>
		/// States for Proc's switch; the field starts at Nothing, which has no case, so Proc does
		/// nothing beyond base.Proc until Open sets a phase.
		/// </summary>
		enum Phase
		{
			Nothing,
			Wait,
			StartCommunicate,
			StartCommunicateWait,
			ErrorDialogWait,
			HspLogin,
			HspReturn,
			HspReturnLogin,
			HspReturnWait,
			DialogInit,
			FadeOutWait,
			PurchaseValidationCommunicateWait,
			PurchaseCommunicateWait,
			CheckArertView,

			Num,
		}
		/// <summary>
		/// Chosen in Open; Shortage only swaps the explanation text.
		/// </summary>
		public enum emType
		{
			Normal,
			Shortage,

			Num,
		}

		NATextMesh	m_titleTextMesh;
		NATextMesh	m_explanationTextMesh;
		emType		m_type;

		List<NAMesh> m_gTextBoxs = new List<NAMesh>();
		List<NATextMesh> m_gTextMeshs = new List<NATextMesh>();
		/// <summary>
		/// Layout ids of the five slots; index i here lines up with m_gList[i],
		/// m_moneyTextBoxsID[i] and the btn_silver_waku button that sets m_selectedPurchaseIndex =
		/// i.
		/// </summary>
		readonly int[] m_gTextBoxsID = new int[]{
			(int)layOut_dialog_silver.txtarea_g_01,
			(int)layOut_dialog_silver.txtarea_g_02,
			(int)layOut_dialog_silver.txtarea_g_03,
			(int)layOut_dialog_silver.txtarea_g_04,
			(int)layOut_dialog_silver.txtarea_g_05,
		};

		List<NAMesh> m_moneyTextBoxs = new List<NAMesh>();
		List<NATextMesh> m_moneyTextMeshs = new List<NATextMesh>();
		readonly int[] m_moneyTextBoxsID = new int[]{
			(int)layOut_dialog_silver.txtarea_price_01,
			(int)layOut_dialog_silver.txtarea_price_02,
			(int)layOut_dialog_silver.txtarea_price_03,
			(int)layOut_dialog_silver.txtarea_price_04,
			(int)layOut_dialog_silver.txtarea_price_05,
		};

		Phase m_phaseType;

		/// <summary>
		/// Set by OnButton before HspReturn, then read by CheckSNO to pick the product and by
		/// updateCache to pick the G amount.
		/// </summary>
		int m_selectedPurchaseIndex = 0;

		/// <summary>
		/// Both arrays start as clones of COMMDefine.PRICE_LIST, so Init needs at least five
		/// entries there. Validation later overwrites them per index, and the clones keep those
		/// writes out of the shared list.
		/// </summary>
		int[] m_gList;
		int[] m_priceList;

		/// <summary>
		/// Kept for the fade out and scene change that follow a member-number change.
		/// </summary>
		MilaLia.SceneMng m_scene;

		public PurchaseGameMoneyDialog( ref MilaLia.SceneMng scene )
		{
			m_parent.name = typeof( PurchaseGameMoneyDialog ).Name + "_parent";
			m_scene = scene;
		}


		public  override void Load(byte count)
		{
			// Only count 0 does work; the layout binds OnButton as its button callback here.
			switch( count ){
				case 0:
					m_layout = new NALayOut();
					m_layout.FileLoad( "ui/dialog/dialog_silver", this.OnButton,false );//Ｇ購入
				break;
			}
		}

		/// <summary>
		/// Init runs once, on the call where FileWait reports the layout ready.
		/// </summary>
		public  override bool IsDone(byte count)
		{
			m_layout.Proc();
			if(	m_layout.FileWait() ){
				this.Init();
				return	true;
			}
			return	false;
		}

		public  override void Init()
		{
			base.Init();
			// The parent is set before the text meshes are made, and each slot text is parented to
			// m_parent too, so the text follows the dialog.
			m_layout.SetParent( m_parent, 5);

			m_titleTextMesh = new NATextMesh();
			m_titleTextMesh.SetPositionToNAMesh( m_layout.GetMesh((int)layOut_dialog_silver.txtarea_title),NATextMesh.AnchorType.CENTER_MID,true);
			m_titleTextMesh.FontSize( 15.0f );
			m_titleTextMesh.Draw("Ｇ購入");

			m_explanationTextMesh = new NATextMesh();
			m_explanationTextMesh.SetPositionToNAMesh( m_layout.GetMesh((int)layOut_dialog_silver.txtarea_txt),NATextMesh.AnchorType.CENTER_MID,true);
			m_explanationTextMesh.Align((int)NATextMesh.AlignType.LEFT);
			m_explanationTextMesh.FontSize( 12.0f );
			m_explanationTextMesh.Draw("購入したいＧを選んでください。");

			UserInfo user_info = DataBase.Inst().User().User();
			NAButton token_button = m_layout.GetButton((int)layOut_dialog_silver.btn_silver);
			token_button.TextDraw ( user_info.silver.ToString() );
			token_button.TextColor((int)NATextMesh.ColorType.WHITE);
			token_button.ButtonType(0);
			token_button.SetValid( true );
			//とじる
			m_layout.GetButton((int)layOut_dialog_silver.btn_dialog_close).TextDraw("とじる");
			m_layout.GetButton((int)layOut_dialog_silver.btn_dialog_close).TextColor((int)NATextMesh.ColorType.WHITE);

			//特定商取引法
			m_layout.GetButton((int)layOut_dialog_silver.btn_dialog_info).TextDraw("特定商取引法\nの表記");
			m_layout.GetButton((int)layOut_dialog_silver.btn_dialog_info).TextColor((int)NATextMesh.ColorType.WHITE);
			m_layout.GetButton((int)layOut_dialog_silver.btn_dialog_info).TextFontSize(8.0f);

			//資金決済法
			m_layout.GetButton((int)layOut_dialog_silver.btn_dialog_info_01).TextDraw("資金決済法\nに基づく表示");
			m_layout.GetButton((int)layOut_dialog_silver.btn_dialog_info_01).TextColor((int)NATextMesh.ColorType.WHITE);
			m_layout.GetButton((int)layOut_dialog_silver.btn_dialog_info_01).TextFontSize(8.0f);

			// Placeholder amounts drawn until waitPurchaseValidationCommunicate replaces them with
			// the product data.
			m_gList = (int[])COMMDefine.PRICE_LIST.Clone();

			for(int i = 0; i < m_gTextBoxsID.Length; i++){
				m_gTextBoxs.Add(m_layout.GetMesh(m_gTextBoxsID[i]));
				// The box mesh is hidden; only the text placed on it with SetPositionToNAMesh
				// shows.
				m_gTextBoxs[i].Visible(false);

				NATextMesh g_text = new NATextMesh();
				g_text.SetPositionToNAMesh( m_gTextBoxs[i], NATextMesh.AnchorType.CENTER_MID ,true);
				g_text.Draw(m_gList[i].ToString() + "G");
				g_text.Parent( m_parent);

				m_gTextMeshs.Add(g_text);
			}

			//購入価格
			m_priceList =  (int[])COMMDefine.PRICE_LIST.Clone();

			for(int i = 0; i < m_moneyTextBoxsID.Length; i++)
			{
				m_moneyTextBoxs.Add(m_layout.GetMesh(m_moneyTextBoxsID[i]));
				m_moneyTextBoxs[i].Visible(false);

				NATextMesh m_text = new NATextMesh();
				m_text.SetPositionToNAMesh(m_moneyTextBoxs[i], NATextMesh.AnchorType.CENTER_MID, true);
				m_text.Draw("¥" + m_priceList[i].ToString());
				m_text.Parent(m_parent);

				m_moneyTextMeshs.Add(m_text);
			}

			// Ends closed, and through the Close override also drops product data until Open
			// fetches it again.
			Close();
		}

		public  override void Release()
		{
			base.Release();
			if( m_titleTextMesh != null ){
				m_titleTextMesh.Release();
				m_titleTextMesh = null;
			}
			if( m_explanationTextMesh != null ){
				m_explanationTextMesh.Release();
				m_explanationTextMesh = null;
			}

			if( m_gTextMeshs != null ){
				for(int i = 0; i < m_gTextMeshs.Count; i++)	{
					if(m_gTextMeshs[i] != null){
						m_gTextMeshs[i].Release();
						m_gTextMeshs[i] = null;
					}
				}
				m_gTextMeshs.Clear();
				m_gTextMeshs = null;
			}

			// These meshes came from m_layout.GetMesh, so here they are only dropped from the
			// list, not released; the null checks let a repeated Release skip what is gone.
			if( m_gTextBoxs != null ){
				m_gTextBoxs.Clear();
				m_gTextBoxs = null;
			}

			if( m_moneyTextMeshs != null ){
				for(int i = 0; i < m_moneyTextMeshs.Count; i++)	{
					if(m_moneyTextMeshs[i] != null){
						m_moneyTextMeshs[i].Release();
						m_moneyTextMeshs[i] = null;
					}
				}
				m_moneyTextMeshs.Clear();
				m_moneyTextMeshs = null;
			}

			if( m_moneyTextBoxs != null ){
				m_moneyTextBoxs.Clear();
				m_moneyTextBoxs = null;
			}
			
		}

		public  override void Proc()
		{
			base.Proc();
			switch( m_phaseType ){
			// After loading, the layout is only advanced in this phase, so slot taps are handled
			// only while the dialog waits for input.
			case Phase.Wait:
				if( m_layout != null ){
					m_layout.Proc();
				}
				break;
			case Phase.StartCommunicate:
				this.startCommunicate();
				break;
			case Phase.StartCommunicateWait:
				this.waitCommunicate();
				break;
			case Phase.ErrorDialogWait:
				this.waitErrorDialog();
				break;
			case Phase.HspReturn:
				this.HspReturn();
				break;
			case Phase.HspReturnLogin:
				this.HspReturnLogin();
				break;
			case Phase.HspReturnWait:
				this.HspReturnWait();
				break;
			case Phase.DialogInit:
				this.DialogAppInit();
				break;
			case Phase.FadeOutWait:
				this.FadeOutWait();
				break;
			case Phase.PurchaseValidationCommunicateWait:
				this.waitPurchaseValidationCommunicate();
				break;
			case Phase.PurchaseCommunicateWait:
				this.waitPurchaseCommunicate();
				break;
			case Phase.CheckArertView:
				this.CheckArertView();
				break;
			}
		}

		protected override void OnButton( NAButton button )
		{
			base.OnButton( button );
			m_id = button.GetVarInt();

			// Close returns before SE001, so only SE005 plays; m_result Yes is the dialog's
			// finished signal.
			if( m_id == (int)layOut_dialog_silver.btn_dialog_close ){
				m_result = emResult.Yes;
				CommonSE.Inst().Play(CommonSE.SE_TYPE.SE005);
				return;
			}
			CommonSE.Inst().Play(CommonSE.SE_TYPE.SE001);

			switch(m_id){
			case (int)layOut_dialog_silver.btn_silver_waku_01:		//Ｇ購入
				m_selectedPurchaseIndex = 0;
				// HspReturn only picks the next phase; login starts on the following Proc tick.
				this.HspReturn();
				break;
			case (int)layOut_dialog_silver.btn_silver_waku_02:		//Ｇ購入
				m_selectedPurchaseIndex = 1;
				this.HspReturn();
				break;
			case (int)layOut_dialog_silver.btn_silver_waku_03:		//Ｇ購入
				m_selectedPurchaseIndex = 2;
				this.HspReturn();
				break;
			case (int)layOut_dialog_silver.btn_silver_waku_04:		//Ｇ購入
				m_selectedPurchaseIndex = 3;
				this.HspReturn();
				break;
			case (int)layOut_dialog_silver.btn_silver_waku_05:		//Ｇ購入
				m_selectedPurchaseIndex = 4;
				this.HspReturn();
				break;
			case (int)layOut_dialog_silver.btn_dialog_info:		//特定商取引法の表記
				NAHsp.WebView("http://static.gameportal.example/help/legal.html");
				break;
			case (int)layOut_dialog_silver.btn_dialog_info_01:		//資金決済法の表記
				NAHsp.WebView("http://help.gameportal.example/help/disp/index.nhn?bbsid=2028&docid=7710975");
				break;
			}
		}

		public  override void Close(){
			// Product data is released on every close, including the one at the end of Init.
			DataBase.Inst().Product().Release();
			base.Close();
		}

		// PurchaseGameMoneyDialogの開始処理
		public void Open( emType type = emType.Normal )
		{
			m_result = emResult.None;
			m_type = type;
			m_id = -1;

			UserInfo user_info = DataBase.Inst().User().User();
			NAButton token_button = m_layout.GetButton((int)layOut_dialog_silver.btn_silver);
			// Redrawn on each Open, since a purchase in updateCache raises silver after Init first
			// drew it.
			token_button.TextDraw ( user_info.silver.ToString() );
			token_button.SetValid( true );	
			if( m_type == emType.Shortage ){
				m_explanationTextMesh.Align((int)NATextMesh.AlignType.LEFT);
				m_explanationTextMesh.Draw("Ｇが不足しています。購入してください。\n（未成年者の方は、購入前に保護者の許可を得てください。）" );
			}
			//年齢確認
			NAHsp.AlertView();
			// The dialog itself is not shown yet; base.Open runs only after product validation
			// succeeds.
			m_phaseType = Phase.CheckArertView;
		}

		// アラートビュー終了監視
		private void CheckArertView()
		{
			HSPUtil.HSPAgeRequirement age_requirement = NAHsp.AgeReuirement ();
			// Polls each frame until the flag is raised, then clears it so the next Open waits for
			// a fresh answer.
			if(NAHsp.IS_CHECKEND_AGE)
			{
				NAHsp.IS_CHECKEND_AGE = false;
				UnityEngine.Debug.Log("ageRequirement:" + age_requirement);
				// When the requirement is HSP_AGE_PERMISSION_NOT_REQUIRED, the dialog finishes
				// with Yes without fetching products; any other value continues to the product
				// request.
				if(age_requirement == HSPUtil.HSPAgeRequirement.HSP_AGE_PERMISSION_NOT_REQUIRED){
					m_result = emResult.Yes;
					m_phaseType = Phase.Wait;
					this.Close ();
				} else{
					this.m_phaseType = Phase.StartCommunicate;
				}
			}
		}
		
		// 通信開始
		private void startCommunicate()
		{
			// Queues the COMMON product command, then starts the access; waitCommunicate polls for
			// its end.
			DataBase.Inst().Product().Command( ProductData.emCmd.COMMON );
			DataBase.Inst().Access(DataBase.Type.Product,true);
			this.m_phaseType = Phase.StartCommunicateWait;
		}

		// 通信終了監視
		private void waitCommunicate()
		{
			if( DataBase.Inst().IsDone(true) ){
				if( DataBase.Inst().ErrorCode() == eComErrorCode.NONE ){
					Loading.Inst().ON(true,true,false);
					this.startPurchaseCommunicate();
				}else{
					string errorMsg = DataBase.Inst().ErrorMsg();
					// A FAILURE code replaces the server's message with the fixed text; other
					// codes show ErrorMsg as is.
					if( DataBase.Inst().ErrorCode() == eComErrorCode.FAILURE ){
						errorMsg = "通信に失敗しました。";
					}
					CommonDialog.Inst().Open( CommonDialog.emType.OK, CommonDialog.emSize.Large);
					CommonDialog.Inst().SetText( "エラー", errorMsg);
					this.m_phaseType = Phase.ErrorDialogWait;
				}
			}
		}
		// 課金通信を開始
		private void startPurchaseCommunicate()
		{
			// Sends the product list fetched by startCommunicate, so its order sets which product
			// each slot buys.
			NAKPController.RequestProductValidation( DataBase.Inst().Product().DataList().ToArray() );
			this.m_phaseType = Phase.PurchaseValidationCommunicateWait;
		}

		// エラー・ダイアログの終了監視
		private void waitErrorDialog()
		{
			CommonDialog.Inst().Proc();
			emResult result = CommonDialog.Inst().Result;
			// Only a Yes closes it; the whole dialog then finishes with Yes, so every error path
			// ends the purchase flow.
			if( result != emResult.None && result == emResult.Yes ){
				CommonDialog.Inst().Close();
				m_result = emResult.Yes;
				this.Close ();
			}
		}

		// 課金通信終了監視
		private void waitPurchaseValidationCommunicate()
		{
			// Called every frame in this phase, so the loading screen started in waitCommunicate
			// goes off on the first tick whatever the state.
			Loading.Inst().OFF();
			NAKPController.emValidationState state = NAKPController.GetValidationState();
			if( state == NAKPController.emValidationState.Success ){
				List<int> get_value = DataBase.Inst().Product().GList();
				for(int i = 0; i < m_gList.Length; i++){
					// If the server sends fewer than five entries, the missing slots keep their
					// previous values and a log line is written.
					if(get_value.Count > i){
						m_gList[i] = get_value[i];
					} else{
						NADebug.Log("g_index is over");
					}
				}

				List<int> get_price = DataBase.Inst().Product().PriceList();
				for(int i = 0; i < m_priceList.Length; i++)
				{
					if(get_price.Count > i)
					{
						m_priceList[i] = get_price[i];
					} else{
						NADebug.Log("price_index is over");
					}
				}

				for(int i = 0; i < m_gTextMeshs.Count; i++){
					m_gTextMeshs[i].Draw(m_gList[i].ToString() + "G");
				}

				for(int i = 0; i < m_moneyTextMeshs.Count; i++)
				{
					m_moneyTextMeshs[i].Draw("¥" + m_priceList[i].ToString());
				}

				// Set before base.Open so the open sound is suppressed.
				this.m_stop_se = true;
				base.Open();
				this.m_phaseType = Phase.Wait;
			} else if( state == NAKPController.emValidationState.Failure ){
				CommonDialog.Inst().Open( CommonDialog.emType.OK, CommonDialog.emSize.Large);
				CommonDialog.Inst().SetText( "エラー", "通信に失敗しました。");
				this.m_phaseType = Phase.ErrorDialogWait;
			}
		}
		// 決済通信終了監視
		private void waitPurchaseCommunicate()
		{
			NAKPController.emPurchaseState state = NAKPController.GetPurchaseState();
			if( state == NAKPController.emPurchaseState.Success ){
				updateCache();
				m_result = emResult.Yes;
				m_phaseType = Phase.Wait;
			} else if( state == NAKPController.emPurchaseState.Failure ){
				CommonDialog.Inst().Open( CommonDialog.emType.OK, CommonDialog.emSize.Large);
				CommonDialog.Inst().SetText( "エラー", "通信に失敗しました。");
				this.m_phaseType = Phase.ErrorDialogWait;
			} else if( state == NAKPController.emPurchaseState.Cancel ){
				// A cancel returns to Wait with m_result unchanged, so the player can pick another
				// slot.
				m_phaseType = Phase.Wait;
			} else if( state == NAKPController.emPurchaseState.deferred ){
				CommonDialog.Inst().Open( CommonDialog.emType.OK, CommonDialog.emSize.Large);
				CommonDialog.Inst().SetText( "エラー", "親の承認待ちです。");
				this.m_phaseType = Phase.ErrorDialogWait;
			} else if( state == NAKPController.emPurchaseState.duplicated ){
				CommonDialog.Inst().Open( CommonDialog.emType.OK, CommonDialog.emSize.Large);
				CommonDialog.Inst().SetText( "エラー", "既に親へ購入申請しています。");
				this.m_phaseType = Phase.ErrorDialogWait;
			}
		}
		
		// 購入キャッシュのS値更新
		private void updateCache()
		{
			int value = 0;
			// Any index outside 0 to 4 leaves value at 0, so nothing is added; e.g. index 2 with
			// m_gList[2] at 300 raises silver by 300.
			switch(m_selectedPurchaseIndex){
				case 0:
					value = m_gList[0];
					break;
				case 1:
					value = m_gList[1];
					break;
				case 2:
					value = m_gList[2];
					break;
				case 3:
					value = m_gList[3];
					break;
				case 4:
					value = m_gList[4];
					break;
			}
			DataBase.Inst().User().User().silver += value;
		}

		// HSPへ戻る
		private void HspReturn(){
			ProdsellctrlMst mst =  DataBase.Inst().Master().Prodsell();
			// When the Prodsell master's flg is 0, its msg is shown and no login starts; the
			// maintenance check runs only after this passes.
			if( mst.flg == 0 ){
				CommonDialog.Inst().Open( CommonDialog.emType.OK, CommonDialog.emSize.Small);
				CommonDialog.Inst().SetText( string.Empty,mst.msg);
				m_phaseType = Phase.ErrorDialogWait;
			} else if(NAHsp.isMainte()){
				CommonDialog.Inst().Open( CommonDialog.emType.OK, CommonDialog.emSize.Large);
				CommonDialog.Inst().SetText( "エラー", "メンテナンス中です。");
				m_phaseType = Phase.ErrorDialogWait;
			} else{
				m_phaseType = Phase.HspReturnLogin;
			}
		}

		// HSPのログイン
		private void HspReturnLogin(){
			// The loading screen stays on until HspReturnWait sees LoginFlg.
			Loading.Inst().ON(true,true,false);
			NAHsp.Login ();
			this.m_phaseType = Phase.HspReturnWait;
		}

		// HSPのログインWAIT
		private void HspReturnWait(){
			if(NAHsp.LoginFlg()){
				Loading.Inst().OFF();
				if(NAHsp.LoginSuccessFlg(true)){
					this.CheckSNO();
				} else{
					CommonDialog.Inst().Open( CommonDialog.emType.OK, CommonDialog.emSize.Large);
					CommonDialog.Inst().SetText( "エラー", "通信に失敗しました。");
					this.m_phaseType = Phase.ErrorDialogWait;
				}
			}
		}

		// SNOのチェック
		private void CheckSNO(){
			// A different member number from the one stored earlier marks all local data for
			// deletion and leads to a restart instead of a purchase.
			if(GameState.GetBeforeSno() != NAHsp.GetMemberNo() )
			{
				GameState.SetAllDeleteFlag(true);		// 端末データの初期化
				CommonDialog.Inst().Open( CommonDialog.emType.OK, CommonDialog.emSize.Small);
				CommonDialog.Inst().SetText( "アカウントが初期化\nされました。\nアプリを再起動します" );
				m_phaseType = Phase.DialogInit;
				NADebug.Log("SNO更新有り");
			} else {
				// Indexes the product list with the slot index, so the list must hold at least as
				// many entries as the tapped slot number.
				NAKPController.ProductPurchase(DataBase.Inst().Product().DataList()[m_selectedPurchaseIndex], NAHsp.GetMemberNo(), string.Empty);
				this.m_phaseType = Phase.PurchaseCommunicateWait;
				NADebug.Log("SNO更新無し");
			}
		}

		// ダイアログの終了監視
		private void DialogAppInit(){
			CommonDialog.Inst().Proc();
			if(CommonDialog.Inst().Result == emResult.Yes){
				CommonDialog.Inst().Close();
				// FadeOutWait polls the fade from the next frame.
				m_scene.Fade.FadeOut(0);
				m_phaseType = Phase.FadeOutWait;
			}
		}
		// フェードアウトの終了監視
		private void FadeOutWait(){
			// The scene changes on the first frame that EndFlg returns false, and a new
			// SceneAppInit is created on that call.
			if(!m_scene.Fade.EndFlg()){
				m_scene.ChangeScene( new MilaLia.SceneAppInit(m_scene));
			}
		}

	}
}
