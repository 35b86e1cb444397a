/*
 * Runs one Unity scene that shows one page per gacha entry from the database. Each page has up to
 * four purchase buttons, nine story buttons, a banner, an owned/total counter and a page label,
 * and the player can flip pages, buy draws or open a story. Loading runs in two steps (layout,
 * then purchase dialog), and Init parents layout parts under one GameObject and works out whether
 * the daily free draw is open. After that, Proc calls whatever state method m_mainFunc holds, and
 * each state moves on by reassigning it. Layout taps reach OnButton, which stores the button id in
 * m_id and picks the next state. A purchase runs checkUserMoney, dialogWait,
 * gachaCommunicateStart, waitCommunicate, FadeOut and then the result scene, while story buttons
 * fade out and go through change to changeScene.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MilaLia
{
	/// <summary>
	/// Page index, m_buttonDatas and m_gachaInfo must stay in step: the page index selects a gacha
	/// id, and that id selects the database entry that every view method reads.
	/// </summary>
	public class SceneGacha_minicolle : Scene
	{
		private const int COLUMN_MAX = 2;
		private const int ROW_MAX = 3;
		/// <summary>
		/// Source rectangles on the button texture for the off, on and disabled looks of each
		/// purchase button style, each 430 by 110 pixels and stacked 111 pixels apart (y = 1, 112,
		/// 223, ...). setGachaButton picks one set per sale type 11 to 14.
		/// </summary>
		private static readonly Rect BUTTON_M_OFF_RECT = new Rect(1, 1, 430, 110);							//ボイコレ
		private static readonly Rect BUTTON_M_ON_RECT = new Rect(1, 112, 430, 110);
		private static readonly Rect BUTTON_M_NG_RECT = new Rect(1, 223, 430, 110);
		private static readonly Rect BUTTON_M_OFF_RECT_NEW = new Rect(1, 334, 430, 110);					//new
		private static readonly Rect BUTTON_M_ON_RECT_NEW = new Rect(1, 445, 430, 110);
		private static readonly Rect BUTTON_M_NG_RECT_NEW = new Rect(1, 556, 430, 110);
		private static readonly Rect BUTTON_M_OFF_RECT_ALL = new Rect(1, 667, 430, 110);					//全部
		private static readonly Rect BUTTON_M_ON_RECT_ALL = new Rect(1, 778, 430, 110);
		private static readonly Rect BUTTON_M_NG_RECT_ALL = new Rect(1, 889, 430, 110);
		private static readonly Rect BUTTON_M_OFF_RECT_FILM = new Rect(1, 532, 430, 110);				//アニメフィルム
		private static readonly Rect BUTTON_M_ON_RECT_FILM = new Rect(1, 643, 430, 110);
		private static readonly Rect BUTTON_M_NG_RECT_FILM = new Rect(1, 754, 430, 110);
		
		/// <summary>
		/// Cell size of the left banner texture grid that setMiniButtonAndBannar steps through in
		/// two columns.
		/// </summary>
		private const int TEXTURE_RECT_Y = 184;
		private const int TEXTURE_RECT_X = 376;
		/// <summary>
		/// Cell size of the completion image grid that setButtonData steps through when a page is
		/// fully collected.
		/// </summary>
		private const int COMP_REXT_Y = 340;
		private const int COMP_REXT_X = 430;
		
		/// <summary>
		/// One-pixel gap added to every cell origin in both texture grids.
		/// </summary>
		private const int TEXTURE_OFFSET = 1;
		
		private const int BUTTON_COUNT = 3;
		/// <summary>
		/// One chapter mark per story button slot, filled from layout meshes 34 to 42 in Init, so
		/// at most nine collect entries can be shown per page.
		/// </summary>
		private PrileLin.NAMesh[] m_chapter = new PrileLin.NAMesh[9]{null,null,null,null,null,null,null,null,null};
		private PrileLin.NALayOut m_layout = null;							//レイアウト
		private PrileLin.NAButton m_leftCursor = null;						//左カーソル
		private PrileLin.NAButton m_rightCursor = null;						//右カーソル
		/// <summary>
		/// Number of pages, equal to the number of gacha entries counted in setViewData.
		/// </summary>
		private int m_pageNum = 0;												//構成数
		/// <summary>
		/// Index into m_buttonDatas; changed by the cursors and by banner jumps in OnButton.
		/// </summary>
		private int m_currentPage = 0;											//表示中のページ
		private GameObject m_parent = null;										//親
		/// <summary>
		/// Purchase buttons in the order of m_buttonsID, filled once in setViewData, so element i
		/// lines up with m_gachaInfo.list[i].
		/// </summary>
		private List<PrileLin.NAButton> m_buttons = null;						//親
		/// <summary>
		/// Layout ids of the four purchase buttons; change maps ids 11 to 14 to list indexes 0 to
		/// 3.
		/// </summary>
		private readonly int[] m_buttonsID;										//ボタンID
		/// <summary>
		/// Var value of the last tapped button; change and changeScene branch on it after any fade.
		/// </summary>
		private int m_id = -1;													//接触ボタンの管理番号
		private PrileLin.NATextMesh m_pageTextMesh = null;					//ページテキスト
		/// <summary>
		/// Frame counter for moveButtons; it counts up to 5 and is then reset to 0.
		/// </summary>
		private int m_waitCount = 0;											//掃けるまでの時間をはかるカウンタ
		
		/// <summary>
		/// Maps page index to gacha id, filled in setViewData in the enumeration order of the
		/// database's gacha dictionary.
		/// </summary>
		private Dictionary<int, string> m_buttonDatas;
		private PrileLin.NATextMesh m_titleTextMesh = null;
		private PrileLin.BannerButton m_bannerButton = null;
		private GachaInfo m_gachaInfo;
		private PrileLin.NATextMesh m_explanationTextMesh = null;			//テキスト用
		private PrileLin.NATextMesh m_getNumTextMesh = null;				//テキスト用(獲得数 / 総数) 
		/// <summary>
		/// Set only after a successful draw in waitCommunicate, so FadeOutWait goes to the result
		/// scene instead of change.
		/// </summary>
		private bool  m_isJumpResult = false;
		
		// poss
		private PrileLin.PurchaseGameMoneyDialog m_purchaseDialog = null;
		/// <summary>
		/// List index chosen in checkUserMoney, read by dialogWait when the player confirms.
		/// </summary>
		private int m_selectedPurchaseIndex = -1;
		private PrileLin.NAMesh m_banner_left = null;
		// free gacha
		private bool m_isFreeGachaAvailable;
		/// <summary>
		/// Time the player picked the free draw; it is written to the save only after the server
		/// reports success in waitCommunicate.
		/// </summary>
		private System.DateTime m_freeGachaTime;
		// add gacha
		private int m_selectedSaleType;
		private PrileLin.NAFileMng m_file;
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public SceneGacha_minicolle( SceneMng scene, GachaInfo info ) : base()
		{
			// m_scene is inherited from Scene and is handed on to every scene and dialog this
			// class creates.
			m_scene = scene;
			
			m_gachaInfo = info;
			m_buttons = new List<PrileLin.NAButton>();
			m_buttonDatas = new Dictionary<int, string>();
			// Four purchase button ids, so a gacha entry may offer at most four sale options on
			// this screen.
			m_buttonsID = new int[] { 11, 12, 13, 14 };
		}
		
		/// <summary>
		/// Step 0 loads the layout with OnButton registered as its button callback, which is how
		/// every tap on the screen reaches this class; step 1 creates the purchase dialog.
		/// </summary>
		public override void Load(byte	count)
		{

			switch(count)
			{
				case 0:
					m_layout = new PrileLin.NALayOut();
					m_layout.FileLoad("ui/gacha/gacha_minicolle",new PrileLin.NAButtonFunc(OnButton), false);
					break;
				case 1:
					m_purchaseDialog = new PrileLin.PurchaseGameMoneyDialog(ref m_scene);
					m_purchaseDialog.Load(0);
					break;
			}
		}
		
		/// <summary>
		/// Step 0 reports done once the layout file has loaded and calls OneMoreLoad on the scene
		/// manager first. Step 1 reports the purchase dialog's own progress.
		/// </summary>
		public override bool IsDone(byte count)
		{
			switch(count)
			{
				case 0:
					// 全てのリソースが終わるとリソースではない画像群の読み込みを開始
					if(m_layout.FileWait())
					{
						m_scene.OneMoreLoad();
						return true;
					}	
					
					break;
				case 1:
					return m_purchaseDialog.IsDone(0);
			}

			return false;
		}
		
		public override void Init()
		{
			// Nothing is set up while the scene manager's load count is below 1; every line below
			// reads from the loaded layout.
			if(m_scene.GetLoadCount() < 1) return;
			
			// All meshes and buttons that move with a page are put under this parent, so OnButton
			// can hide them together with SetActiveRecursively(false) and moveButtons can show
			// them again.
			m_parent = new GameObject();
			m_parent.name = "SceneGacha::Parent";
			m_parent.layer = 15;

			m_selectedSaleType = -1;
			
			m_layout.GetMesh(  19 ).Parent(m_parent);
			m_layout.GetMesh(  20 ).Parent(m_parent);
			m_layout.GetButton( 23 ).Parent(m_parent);
			m_layout.GetButton( 24 ).Parent(m_parent);
			m_layout.GetButton( 25 ).Parent(m_parent);
			m_layout.GetButton( 26 ).Parent(m_parent);
			m_layout.GetButton( 27 ).Parent(m_parent);
			m_layout.GetButton( 28 ).Parent(m_parent);
			m_layout.GetButton( 29 ).Parent(m_parent);
			m_layout.GetButton( 30 ).Parent(m_parent);
			m_layout.GetButton( 31 ).Parent(m_parent);
			m_layout.GetButton( 32 ).Parent(m_parent);
			m_layout.GetMesh(  10 ).Parent(m_parent);
			m_layout.GetMesh(  6 ).Parent(m_parent);
			m_layout.GetMesh(  21 ).Visible(false);
			m_layout.GetMesh(  22 ).Visible(false);
			
			m_layout.GetButton (33).Visible(false);
			m_layout.GetButton (33).SetValid(false);
			
			m_isJumpResult = false;

			// バナー情報の設定
			m_bannerButton = new PrileLin.BannerButton(m_layout.GetButton(15));
			m_banner_left = m_layout.GetMesh( 7 );
			for(int i = 0; i < 9; i ++)
			{
				m_chapter[i] = m_layout.GetMesh( 34 + i );
			}
			
			// The banner entry with no equal to 3 and the current gacha id is used; if several
			// match, the last one wins, and if none match BannerData keeps whatever the
			// BannerButton was built with.
			List<BannerMst> master = DataBase.Inst().Master().Banner();
			for(int i = 0; i < master.Count; i ++)
			{
				if(master[i].no == 3 && master[i].id == m_gachaInfo.id)
				{
					NADebug.Log("G_ID:"+master[i].id);
					m_bannerButton.BannerData = master[i];
				}
			}

			// 1日1回無料の判定(4時に切り替え)
			m_isFreeGachaAvailable = true;
			// The free draw resets at 4:00. A last draw saved at 2:30 on day D gives a next time
			// of 4:00 on D, and one at 10:00 on D gives 4:00 on D+1. The draw stays locked only
			// while that time is still ahead of now, and an empty or unparseable save leaves it
			// open.
			if(!string.IsNullOrEmpty(PrileLin.NAFileSave.Inst().GachaTime()))
			{
				System.DateTime nextTime;
				if(System.DateTime.TryParse(PrileLin.NAFileSave.Inst().GachaTime(), out nextTime))
				{
					if(nextTime.Hour < 4)
					{
						nextTime = new System.DateTime(nextTime.Year, nextTime.Month, nextTime.Day, 4, 0, 0);
					}
					else
					{
						nextTime = nextTime.AddDays(1);
						nextTime = new System.DateTime(nextTime.Year, nextTime.Month, nextTime.Day, 4, 0, 0);
					}
					if(nextTime > System.DateTime.Now)
					{
						m_isFreeGachaAvailable = false;
					}
				}
			}
			
			// The first Proc builds the initial page and then starts the fade in.
			m_mainFunc = changeTextureLoadWait;
		}
		
		/// <summary>
		/// The text meshes are created lazily, so any of them may still be null here and each is
		/// checked separately.
		/// </summary>
		public override void Release()
		{
			if(m_layout != null)
			{
				m_layout.Release();
				m_layout = null;
			}
			
			if(m_parent != null)
			{
				GameObject.Destroy(m_parent);
				m_parent = null;
			}
			
			if(m_pageTextMesh != null)
			{
				m_pageTextMesh.Release();
				m_pageTextMesh = null;
			}
			
			if(m_titleTextMesh != null)
			{
				m_titleTextMesh.Release();
				m_titleTextMesh = null;
			}
			
			if(m_explanationTextMesh != null)
			{
				m_explanationTextMesh.Release();
				m_explanationTextMesh = null;
			}
			
			if(m_getNumTextMesh != null)
			{
				m_getNumTextMesh.Release();
				m_getNumTextMesh = null;
			}
			
			if(m_purchaseDialog != null)
			{
				m_purchaseDialog.Release();
				m_purchaseDialog = null;
			}
			
			if (m_bannerButton != null) {
				m_bannerButton = null;
			}
			
			// Both collections come from the constructor, so they exist even when Init returned
			// early.
			m_buttons.Clear();
			m_buttonDatas.Clear();
		}
		
		/// <summary>
		/// A null m_mainFunc stops all per-frame work; change sets it to null for ids it does not
		/// handle.
		/// </summary>
		public override void Proc()
		{
			if(m_mainFunc != null)
			{
				m_mainFunc();
			}
		}
		
		/// <summary>
		/// フェードイン開始.
		/// </summary>
		private void FadeIn()
		{
			m_fade.FadeIn(0, true);
			m_mainFunc = FadeInWait;
		}
		
		/// <summary>
		/// フェードイン終了待ち.
		/// </summary>
		private void FadeInWait()
		{

			// Moves to Update on the first frame the fade reports EndFlg() as false.
			if(!m_fade.EndFlg())
			{
				m_mainFunc = Update;
			}
		}
		
		/// <summary>
		/// Only drives the layout; taps are handled through the OnButton callback, not here.
		/// </summary>
		private void Update ()
		{
			if(m_layout != null)
			{
				m_layout.Proc();
			}
		}
		
		private void FadeOut()
		{
			m_fade.FadeOut(0);
			m_mainFunc = FadeOutWait;
		}
		
		private void FadeOutWait()
		{
			if(!m_fade.EndFlg())
			{
				// Before a successful draw leaves for the result scene, the saved menu gacha data
				// is cleared and the GACHA save file is written.
				if(m_isJumpResult)
				{
					PrileLin.NAFileSave.Inst().Menu().gacha.Clear();
					PrileLin.NAFileSave.Inst().FileSave(PrileLin.NAFileSave.Type.GACHA);
					m_scene.ChangeScene(new SceneGachaResult(m_scene, m_gachaInfo.id,false, 2, m_gachaInfo));
				}
				else
				{
					// Every other tap that faded out is dispatched on the next frame by change.
					m_mainFunc = change;
				}
			}
		}
		
		private void change()
		{
			// Purchase ids 11 to 14, button 8 and banner 15 arrive here without a fade, because
			// OnButton sends them straight to change. Ids 2, 23 and 24 to 33 arrive after FadeOut.
			// Case 2 ends on break, so m_mainFunc becomes null after the scene change.
			switch(m_id)
			{
			case 2:
					m_scene.ChangeScene(new SceneGachaTop(m_scene, true, 2));
					break;
			case 11:
				checkUserMoney(0);
					return;
			case 12:
				checkUserMoney(1);
					return;
			case 13:
				checkUserMoney(2);
					return;
			case 14:
				checkUserMoney(3);
				return;
			case 8:
				// Button 8 is the one showing the silver balance; tapping it opens the purchase
				// dialog in its normal mode.
				m_purchaseDialog.Open(PrileLin.PurchaseGameMoneyDialog.emType.Normal);
				m_mainFunc = purchaseDialogWait;
				return;
			case 23:
					m_scene.ChangeScene(new SceneCollectionTop(m_scene, 0));
				return;
			case 15:
				// If the banner needs no server call, it jumps right away and the scene keeps
				// taking input; otherwise waitBanner polls until the call finishes.
				if (m_bannerButton.JumpSceneCheck() != PrileLin.BannerButton.enPhaseType.CommunicateWait)
				{
					m_bannerButton.JumpScene(m_scene);
					m_mainFunc = Update;
				} else
				{
					m_mainFunc = waitBanner;
				}
				return;
			case 24:
			case 25:
			case 26:
			case 27:
			case 28:
			case 29:
			case 30:
			case 31:
			case 32:
			case 33:
				changeScene(m_id);
					return;
			}

			m_mainFunc = null;
		}
		
		/// <summary>
		/// Opens the story behind a story button, or the sample voice for button 33, and either
		/// starts it or downloads its script first.
		/// </summary>
		void changeScene(int i)
		{
			// Ids 24 to 32 become collect list indexes 0 to 8 (id 26 gives 2); id 33 keeps its
			// value and selects the sample voice path.
			if (i < 33) { // サンプルボイス開放実装
				i -= 24;
			}

			// コレクションラベルセット
			List<StoryMst> storyMst = DataBase.Inst().Master().Story();
			StoryMst stc = null;
			StoryMst vmc = null;
			short aLoop = 0;
			// aLoop counts matches of either type, and the loop stops at the second match. If the
			// same type is met twice first, stc or vmc is overwritten and the other stays null.
			for( int j = 0; j < storyMst.Count; j++ ){
				if( storyMst[j].storytype == 5 ) {
					stc = storyMst[j];
					aLoop ++;
					if( aLoop == 2 ) break;
				}
				if( storyMst[j].storytype == 6 ) {
					vmc = storyMst[j];
					aLoop ++;
					if( aLoop == 2 ) break;
				}
			}

			string file = string.Empty;
			string storyID = string.Empty;
			int cN = 0;
			string addFile = string.Empty;
			COMMDefine.StoryType sType = COMMDefine.StoryType.Mini;

			Dictionary<string, GachaInfo> gachaInfo = DataBase.Inst().GachaInfo().GachaInfo();
			// The collect list is taken from the gacha on the current page, looked up through
			// m_buttonDatas.
			List<Collectlist> collectInfo = gachaInfo[m_buttonDatas[m_currentPage]].collectlist;
			
			// サンプルボイス開放実装
			if( i == 33 ) {
				// The first three characters of a script name give the character id, and the two
				// characters before the last one give a number. For a name ending in "031",
				// addFile is "03".
				file = stc.storyList[collectInfo[0].storyid].scriptfile;
				cN = PrileLin.NAUtil.GetScriptCharaID(file.Substring(0, 3));
				addFile = file.Substring( file.Length - 3, 2 );
				int sv = 0;
				foreach( StoryList sl in vmc.storyList.Values ) {
					if( cN == PrileLin.NAUtil.GetScriptCharaID(sl.scriptfile.Substring( 0, 3 )) ) {
						bool flg = false;
						string sv1 = sl.scriptfile.Substring( sl.scriptfile.Length - 6, 6 );
						string sv2 = sl.scriptfile.Substring( sl.scriptfile.Length - 2, 2 );
						// With addFile equal to 1, a story of the same character matches when its
						// name ends in "sample". Otherwise it matches when its last two characters
						// parse to the same number as addFile. If nothing matches, storyID stays
						// empty and file keeps the first collect entry's script.
						if( int.Parse(addFile) == 1 ) {
							if( sv1.Equals( "sample" ) ) {
								flg = true;
							}
						} else {
							if( int.TryParse(sv2, out sv) ) { // 数字判定
								if( int.Parse(addFile) == sv ) {
									flg = true;
								}
							}
						}
						if( flg ) {
							storyID = sl.id;
							file = sl.scriptfile;
							break;
						}
					}
				}
				sType = COMMDefine.StoryType.Sample;
				// sv is set only on the numeric path, so after a "sample" match it is 0 and 1 is
				// passed instead.
				GameState.ScriptFileID( storyID, (byte)cN, (byte)sType, 0, (byte)((sv>0)?sv:1), 0 );
			} else {
				file = stc.storyList[collectInfo[i].storyid].scriptfile;
				cN = PrileLin.NAUtil.GetScriptCharaID(file.Substring(0, 3));
				addFile = file.Substring( file.Length - 3, 2 );
				
				// The chapter argument is the slot index plus one (slot 2 passes 3); int.Parse
				// throws FormatException if the two characters are not digits.
				GameState.ScriptFileID( collectInfo[i].storyid, (byte)cN, (byte)sType, (byte)(i + 1), (byte)(int.Parse(addFile)), 0 );
				storyID = collectInfo[i].storyid;
			}
			// The save slot is loaded by the label that ScriptFileID just set, then its flag is
			// zeroed and its selections cleared before the script runs.
			PrileLin.NAFileSave.Inst().ScriptLoad( GameState.GetScriptPlayData().label );
			PrileLin.NAFileSave.Inst().ScriptSave().scriptData.flg = 0;
			PrileLin.NAFileSave.Inst().ScriptSave().param.sel.Clear();
			
			PrileLin.NAFileMng chkFile = new PrileLin.NAFileMng();
			bool fExits = false;
			if(!chkFile.CheckFile("script/" + COMMDefine.ScriptChara[cN] + "/MIN/" + file, 5))
				fExits = true;

			if(fExits)
			{
				// 未DLのためスクリプトのDLを先にする
				m_scene.ChangeScene(new SceneStoryDownLoad(m_scene, sType, COMMDefine.StoryPurchase.VoiceOn, storyID, m_gachaInfo, false));
				chkFile.Release();
				return;
			}
			
			m_scene.ChangeScene(new ScriptStart(m_scene, m_gachaInfo, false));
			chkFile.Release();
		}
		
		/// <summary>
		/// Applies the items of the last gacha purchase to local caches. An entry with itemtype 0
		/// is a collect story, and the collect entry whose storyid equals its itemid gets possst 2,
		/// so setMiniButtonAndBannar no longer treats it as unowned.
		/// </summary>
		private void ItemUpdate()
		{
			List<GachaItem> item = DataBase.Inst().GachaBuy().Item();
			for (int i = 0; i < item.Count; i ++)
			{
				if (item[i].itemtype != 0) {
					PrileLin.UIUtil.UpdateUserItemCache(item[i].itemtype, item[i].itemid);
				} else {
					// 取得したのがcollectだったときにcollectの表示を更新する
					Dictionary<string, GachaInfo> gachaInfo = DataBase.Inst().GachaInfo().GachaInfo();
					List<Collectlist> collectInfo = gachaInfo[m_buttonDatas[m_currentPage]].collectlist;
					for (int j = 0; j < collectInfo.Count; j++) {
						if (collectInfo[j].storyid.Equals( item[i].itemid ))
						{
							collectInfo[j].possst = 2;
							break;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// 通信完了まち.
		/// </summary>
		private void waitCommunicate()
		{
			// Polled every frame until the database request finishes. A non-zero error code opens
			// an error dialog and returns to input without changing anything locally.
			if(DataBase.Inst().IsDone(true))
			{
				if(DataBase.Inst().ErrorCode() == 0)
				{
					// Only the free draw (sale type 0) writes the draw time, and it records when
					// the player chose it, not when the server answered.
					if (m_selectedSaleType == 0) {
						m_isFreeGachaAvailable = false;
						// 最後に1日1回を引いた時間を保存する
						PrileLin.NAFileSave.Inst().GachaTime(m_freeGachaTime.ToString());
						PrileLin.NAFileSave.Inst().FileSave(PrileLin.NAFileSave.Type.GACHA_TIME);
					}
					
					ItemUpdate();
				
					// Userの更新
					UserUpdate();
					
					m_isJumpResult = true;
					m_mainFunc = FadeOut;
				}
				else
				{
					PrileLin.CommonDialog.Inst().Open(PrileLin.CommonDialog.emType.OK , PrileLin.CommonDialog.emSize.Large);
					PrileLin.CommonDialog.Inst().SetText("エラー", DataBase.Inst().ErrorMsg());
					m_mainFunc = errorDialogWait;
				}
			}
		}
		
		// ユーザー情報を更新
		private void UserUpdate() {
			GachaMoney money = DataBase.Inst().GachaBuy().Money();
			UserInfo userInfo = DataBase.Inst().User().User();
			userInfo.point = money.point;
			userInfo.silver = money.silver;
			userInfo.ticket = money.ticket;
		}
		
		// エラー報告待機中
		private void errorDialogWait()
		{
			PrileLin.CommonDialog.Inst().Proc();
			
			PrileLin.DialogBase.emResult result = PrileLin.CommonDialog.Inst().Result;

			// Only a Yes result closes the dialog; any other result keeps this state polling.
			switch (result)
			{
			case PrileLin.DialogBase.emResult.Yes:
				PrileLin.CommonDialog.Inst().Close();
				m_mainFunc = Update;
				break;
			}
		}
		
		//-----------------------------------------------------------------------------------
		
		/// <summary>
		/// コレクション達成ページ 表示用
		/// </summary>
		private void setViewData()
		{
			// Must run once per Init: it appends to m_buttons and m_buttonDatas, and
			// Dictionary.Add throws ArgumentException on a key already present.
			Dictionary<string, GachaMst> gachaMst = DataBase.Inst().Master().Gacha();
			GachaMst data = gachaMst[m_gachaInfo.id];

			setTitleText(data.name);
			
			UserInfo userInfo   = DataBase.Inst().User().User();
				
			//日付更新ボタンのみ更新
			if(m_explanationTextMesh == null)
			{
				m_explanationTextMesh = new PrileLin.NATextMesh();
				m_titleTextMesh.Align(0);
				m_explanationTextMesh.SetPositionToNAMesh(m_layout.GetMesh(16), PrileLin.NATextMesh.AnchorType.LEFT_UP, true);
			}
			if(m_getNumTextMesh == null)
			{
				m_getNumTextMesh = new PrileLin.NATextMesh();
				m_getNumTextMesh.SetPositionToNAMesh(m_layout.GetMesh(18), PrileLin.NATextMesh.AnchorType.CENTER_MID, true);
				
			}
			// Shows owned over total, for example "3 / 9".
			m_getNumTextMesh.Draw(m_gachaInfo.posscnt.ToString() +" / "+ data.allcnt.ToString());
			m_getNumTextMesh.Parent(m_parent);
			
			m_layout.GetButton(8).TextDraw(userInfo.silver.ToString());
			
			m_leftCursor = m_layout.GetButton(3);
			m_rightCursor = m_layout.GetButton(4);
			
			// The cursors start hidden; setCursor, called next in changeTextureLoadWait, decides
			// which ones to show.
			m_leftCursor.Visible(false);
			m_rightCursor.Visible(false);
			
			for(int i=0; i < m_buttonsID.Length; i++) {
				m_buttons.Add(m_layout.GetButton(m_buttonsID[i]));
				m_buttons[i].Parent(m_parent);
			}

			Dictionary<string, GachaInfo> gachaInfo = DataBase.Inst().GachaInfo().GachaInfo();

			int count = 0;
			// Page numbers follow dictionary enumeration order, and the page whose id matches the
			// constructor's gacha becomes current. If none matches, page 0 is kept.
			foreach( GachaInfo ginfo in gachaInfo.Values ) {
				if( ginfo.id == m_gachaInfo.id ) { m_currentPage = count; }
				m_buttonDatas.Add(count, ginfo.id);
				count ++;
			}
		  
			m_pageNum = m_buttonDatas.Count;
		  
			// The list may hold at most four entries, since m_buttonsID has four; a longer list
			// throws IndexOutOfRangeException.
			for(int i = 0; i < m_gachaInfo.list.Count; i++)
			{
				setGachaButton(m_layout.GetButton(m_buttonsID[i]), m_gachaInfo.list[i], i);
			}

			setMiniButtonAndBannar();
		}
		
		/// <summary>
		/// ボタン押下時
		/// </summary>
		/// <param name="button"></param>
		private void OnButton(PrileLin.NAButton button)
		{
			m_id = button.GetVarInt();
			
			if(m_id == 2)
			{
				// The back button (id 2) plays a different sound effect from every other button.
				PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE003);
			}
			else
			{
				PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);
			}
			
			// バナーボタンが押された
			if(m_id == 15)
			{
				// A banner with transitionno 1 jumps to another page of this scene. The gacha
				// master seq of the id in extraprm is used directly as the page index, so seq must
				// match the page order built in setViewData.
				if(m_bannerButton.BannerData.transitionno == 1 ) {
				
					Dictionary<string, GachaMst> gachaMst = DataBase.Inst().Master().Gacha();
					string g = m_bannerButton.BannerData.extraprm;
					m_currentPage = gachaMst[g].seq;
					m_gachaInfo = DataBase.Inst().GachaInfo().GachaInfo()[m_buttonDatas[m_currentPage]];
					
					m_parent.SetActiveRecursively(false);
					setButtonData(m_currentPage);
					m_leftCursor.Visible(false);
					m_rightCursor.Visible(false);
					m_mainFunc = moveButtons;
				} else {
					m_mainFunc = change;
				}
			}
			else if(m_id == 2 ||
					m_id == 23 ) {
				m_mainFunc = FadeOut;
			}
			else if(m_id >= 24 && m_id <= 33) {
				m_mainFunc = FadeOut;
			}
			else if (m_id != m_leftCursor.GetVarInt() && m_id != m_rightCursor.GetVarInt())
			{
				m_mainFunc = change;
			}
			else
			{
				if (m_id == m_leftCursor.GetVarInt())
				{
					// A cursor tap moves one page (left subtracts, right adds) and reloads
					// m_gachaInfo for that page before the view is rebuilt.
					m_currentPage--;
				}
				else
				{
					m_currentPage++;
				}
				
				Dictionary<string, GachaInfo> gachaInfo = DataBase.Inst().GachaInfo().GachaInfo();
				m_gachaInfo = gachaInfo[m_buttonDatas[m_currentPage]];
				
				m_parent.SetActiveRecursively(false);
				
				m_layout.GetButton(15).Visible(false);

				setButtonData(m_currentPage);
				
				m_leftCursor.Visible(false);
				m_rightCursor.Visible(false);

				Dictionary<string, GachaMst> gachaMst = DataBase.Inst().Master().Gacha();
				
				// The seq of the newly shown gacha is added to the saved shop menu with value
				// false only if absent, so existing entries keep their value.
				if (!PrileLin.NAFileSave.Inst().Menu().shop.ContainsKey(gachaMst[m_gachaInfo.id].seq))
				{
					PrileLin.NAFileSave.Inst().Menu().shop.Add(gachaMst[m_gachaInfo.id].seq, false);
				}

				m_mainFunc = moveButtons;
			}
		}
		
		/// <summary>
		/// ページ切り替え後、一定時間待ってから表示を更新
		/// </summary>
		private void moveButtons()
		{
			// Keeps the page hidden for five Proc calls, then shows it and redraws it. updateView
			// runs before setCursor, setPageText and setBannerData, which all read the new page.
			m_waitCount++;
			if(m_waitCount >= 5)
			{
				m_waitCount = 0;
				m_parent.SetActiveRecursively(true);
				m_layout.GetButton(15).Visible(true);
				m_mainFunc = Update;
				updateView();
				setCursor();
				setPageText();
				setBannerData();
			}
		}
		
		/// <summary>
		/// カーソルの表示を設定
		/// </summary>
		private void setCursor()
		{
			// One page shows no cursor, and the last page shows only the left one. On the first
			// page only the right cursor is set; the left one keeps the hidden state that both
			// callers give it just before this call.
			if (m_pageNum <= 1)
			{
				m_leftCursor.Visible(false);
				m_rightCursor.Visible(false);
			}
			else if(m_currentPage == m_pageNum - 1)
			{
				m_leftCursor.Visible(true);
				m_rightCursor.Visible(false);
			}
			else if(m_currentPage == 0 && m_pageNum >= 1)
			{
				m_rightCursor.Visible(true);
			}
			else
			{
				m_leftCursor.Visible(true);
				m_rightCursor.Visible(true);
			}
		}

		/// <summary>
		/// ボタンの文字列と並びを設定
		/// </summary>
		/// <param name="startIndex">ボタンに設定するデータの最初</param>
		private void setButtonData(int startIndex)
		{
			Dictionary<string, GachaInfo> gachaInfo = DataBase.Inst().GachaInfo().GachaInfo();

			int visibleCount = 0;
			int posscntCnt = 0;
			string currentCode = m_buttonDatas[startIndex];
			for(int i = 0; i < m_buttons.Count; i++)
			{
				m_buttons[i].Visible(false);
				if (i < gachaInfo[currentCode].list.Count)
				{
					m_buttons[i].Visible(true);
					if (gachaInfo[currentCode].list[0].enabled == 0 && gachaInfo[currentCode].list[0].onsale != 0) {
						// ボイスコレクター
						m_buttons[i].SetValid(true);
						m_buttons[i].ButtonType(2);
						visibleCount++;
						posscntCnt++;
					} else if (gachaInfo[currentCode].list[i].enabled == 0 || gachaInfo[currentCode].list[i].onsale == 0){
					// エラー系(終了や表示が選択できない)
						m_buttons[i].SetValid(true);
						m_buttons[i].ButtonType(2);
						visibleCount++;
					}
				}
			}
			
			m_buttons[m_buttons.Count - 1].Visible(false);
			
			// This holds when list[0] is disabled but on sale and the list has at most four
			// entries, because every shown button was counted. The page then shows its completion
			// image instead of purchase buttons.
			if( posscntCnt >= gachaInfo[currentCode].list.Count ) {
				// 収集完了
				for( int i = 0; i < m_buttons.Count; i ++ ) { m_buttons[i].Visible(false); }
				Dictionary<string, GachaMst> gachaMst = DataBase.Inst().Master().Gacha();
				GachaMst data = gachaMst[m_gachaInfo.id];
				int ip = int.Parse(data.imagepass);
				// テクスチャ正規化
				m_layout.GetMesh( 19 ).Visible(false);
				m_layout.GetMesh( 20 ).Visible(false);
				// imagepass picks a cell in a two-column grid, with rows 0 to 2 on mesh 19 and
				// later rows on mesh 20. For example, 5 gives row 2, column 1, so x = 431 and y =
				// 682 on mesh 19, and 7 gives row 3, so mesh 20 at x = 431, y = 1. A zero
				// coordinate is bumped to 1 to skip the gap pixel; int.Parse throws if imagepass
				// is not a number.
				int val0 = ip / 2;
				int val1 = ip - (val0 * 2);
				int vpx = val1 * (COMP_REXT_X + TEXTURE_OFFSET); // X軸
				if( vpx == 0 ) vpx ++;
				int vpy;
				if( val0 < 3 ) {
					vpy = val0 * (COMP_REXT_Y + TEXTURE_OFFSET); // Y軸
					if( vpy == 0 ) vpy ++;
					Rect r = m_layout.GetMesh( 19 ).UV();
					r.Set( vpx, vpy, r.width, r.height );
					m_layout.GetMesh( 19 ).UV( r );
					m_layout.GetMesh( 19 ).Visible(true);
				} else {
					val0 -= 3;
					vpy = val0 * (COMP_REXT_Y + TEXTURE_OFFSET); // Y軸
					if( vpy == 0 ) vpy ++;
					Rect r = m_layout.GetMesh( 20 ).UV();
					r.Set( vpx, vpy, r.width, r.height );
					m_layout.GetMesh( 20 ).UV( r );
					m_layout.GetMesh( 20 ).Visible(true);
				}
				
				// Button 23 appears only on a completed page; change sends it to the collection
				// top scene.
				m_layout.GetButton( 23 ).Visible(true);
			} else {
				m_layout.GetMesh( 20 ).Visible(false);
				// When the first entry is live and the second is disabled but on sale, the first
				// three buttons are hidden and only the fourth is shown. Mesh 20 is set to the
				// cell at x = 431, y = 682.
				if (gachaInfo[currentCode].list.Count > 1
						&& gachaInfo[currentCode].list[0].enabled != 0 && gachaInfo[currentCode].list[0].onsale != 0 
						&& gachaInfo[currentCode].list[1].enabled == 0 && gachaInfo[currentCode].list[1].onsale != 0
				) {
					// エラー系(終了や表示が選択できない)
					
					for(int i = 0; i < m_buttons.Count-1; i++)
					{
						m_buttons[i].SetValid(true);
						m_buttons[i].Visible(false);
					}
					
					m_buttons[m_buttons.Count-1].SetValid(false);
					m_buttons[m_buttons.Count-1].Visible(true);
						Rect r = m_layout.GetMesh( 20 ).UV();
						r.Set( COMP_REXT_X + TEXTURE_OFFSET, (COMP_REXT_Y + TEXTURE_OFFSET) * 2, r.width, r.height );
						m_layout.GetMesh( 20 ).UV( r );
					m_layout.GetMesh( 20 ).Visible(true);					
				}
				m_layout.GetMesh( 19 ).Visible(false);
				m_layout.GetButton( 23 ).Visible(false);
			}
		}
		
		/// <summary>
		/// テクスチャ切り替え終了まち
		/// </summary>
		private void changeTextureLoadWait()
		{
			// Builds the whole first page in one frame and then starts the fade in on the next
			// Proc.
			setViewData();
			
			setButtonData(m_currentPage);	
			
			setCursor();
			setPageText();
			
			// The banner material index is the page plus 7, so page 2 uses material 9.
			m_bannerButton.ChangeTexture(CommonBanner.Ins().GetMaterial((int)m_currentPage + 7));
			
			PrileLin.CommonBGM.Inst().Play(PrileLin.CommonBGM.BGM_TYPE.BGM015);
			
			m_mainFunc = FadeIn;
		}
		
		/// <summary>
		/// ページ表示を設定
		/// </summary>
		private void setPageText()
		{
			// The page label mesh is created once at layout mesh 5 and reused for every page
			// change.
			if(m_pageTextMesh == null)
			{
				m_pageTextMesh = new PrileLin.NATextMesh();
				m_pageTextMesh.SetPositionToNAMesh(m_layout.GetMesh(5), PrileLin.NATextMesh.AnchorType.CENTER_MID,false);
			}
			
			PrileLin.UIUtil.SetPageText(m_pageTextMesh, m_currentPage, m_pageNum);
		}
		
		/// <summary>
		/// Each story button id from 24 to 31 has its own text colour given in 0 to 255 RGB and
		/// divided by 255, so id 24 gives about (0, 0.396, 0.596). Ids 32, 33 and any other value
		/// use the default colour.
		/// </summary>
		private UnityEngine.Color getMiniButtonTextColor(int index)
		{
			switch(index)
			{
			case 24:
				return new UnityEngine.Color(0.0f/255.0f, 101.0f/255.0f, 152.0f/255.0f);
			case 25:
				return new UnityEngine.Color(0.0f/255.0f, 153.0f/255.0f, 112.0f/255.0f);
			case 26:
				return new UnityEngine.Color(153.0f/255.0f, 76.0f/255.0f, 0.0f/255.0f);
			case 27:
				return new UnityEngine.Color(153.0f/255.0f, 0.0f/255.0f, 25.0f/255.0f);
			case 28:
				return new UnityEngine.Color(51.0f/255.0f, 153.0f/255.0f, 0.0f/255.0f);
			case 29:
				return new UnityEngine.Color(77.0f/255.0f, 0.0f/255.0f, 153.0f/255.0f);
			case 30:
				return new UnityEngine.Color(153.0f/255.0f, 0.0f/255.0f, 153.0f/255.0f);
			case 31:
				return new UnityEngine.Color(0.0f/255.0f, 51.0f/255.0f, 153.0f/255.0f);
			default:
				return new UnityEngine.Color(153.0f/255.0f, 127.0f/255.0f, 152.0f/255.0f);
			}
		}
		
		private void setMiniButtonAndBannar()
		{
			// Places the left banner UV in a two-column grid of 376 by 184 cells. Page 3 gives row
			// 1, column 1, so x = 377 and y = 185.
			Rect mt = m_banner_left.UV();
			int val0 = (int)m_currentPage / 2;
			int val1 = ((int)m_currentPage - (val0 * 2));
			int vpx = (val1 * TEXTURE_RECT_X) + TEXTURE_OFFSET; // X軸
			int vpy = (val0 * TEXTURE_RECT_Y) + TEXTURE_OFFSET; // Y軸
			mt.Set( vpx, vpy, mt.width, mt.height );
			m_banner_left.UV( mt );

			Dictionary<string, GachaInfo> gachaInfo = DataBase.Inst().GachaInfo().GachaInfo();
			List<Collectlist> collectInfo = gachaInfo[m_buttonDatas[m_currentPage]].collectlist;
			int idcnt = 24;
			// With no collect list, all nine story buttons lose their text, are greyed and have
			// their chapter marks hidden.
			if( collectInfo == null ) {
				// 未実装データ用
				for( int i = 0; i < 9; i ++ ) {
					PrileLin.NAButton n = m_layout.GetButton(idcnt);
					n.ButtonType(0);
					n.SetValid(false);
					n.TextClear();
					n.TextAlign(1);
					n.TextFontSize(7.2f);
					n.SetTextOffset(new Vector2(0,-12.0f));
					n.setTextColor(getMiniButtonTextColor(idcnt));
					n.SetValid(true);
					n.ButtonType(2);
					m_chapter[i].Visible(false);
					idcnt ++;
				}
				return;
			}
			// Story buttons are numbered from 24 in list order, so entry i uses button 24 + i. A
			// list longer than nine overruns m_chapter.
			for( int i = 0; i < collectInfo.Count; i ++ ) {
				Collectlist _cL = collectInfo[i];
				PrileLin.NAButton n = m_layout.GetButton(idcnt);
				n.ButtonType(0);
				n.SetValid(false);
				n.TextDraw(_cL.title);
				n.TextAlign(1);
				n.TextFontSize(7.2f);
				n.SetTextOffset(new Vector2(0,-12.0f));
				n.setTextColor(getMiniButtonTextColor(idcnt));
				// An entry with possst 0 is greyed; ItemUpdate sets possst to 2 for a story just
				// drawn.
				if( _cL.possst == 0 ) {
					n.SetValid(true);
					n.ButtonType(2);
				}
				if (_cL.label == 0)
				{
					m_chapter[i].Visible(false);
				} else
				{
				Rect ch = m_chapter[i].UV();
					// 1-807 2-846 3-885
					ch.Set( 807 + (39*(_cL.label-1)), ch.y, ch.width, ch.height );
					m_chapter[i].UV( ch );
					m_chapter[i].Visible( true );
				}
				idcnt ++;
			}
			// The buttons past the page's stories lose their titles and take no taps.
			for( int i = collectInfo.Count; i < 9; i ++ ) {
				PrileLin.NAButton n = m_layout.GetButton(idcnt);
				n.TextClear();
				n.SetValid(true);
				n.ButtonType(2);
				m_chapter[i].Visible(false);
				idcnt ++;
			}
		}
		
		/// <summary>
		/// ガチャボタンの設定
		/// </summary>
		/// <param name="button">対象ボタン</param>
		/// <param name="listData">表示データ</param>
		/// <param name="index">表示順</param>
		private void setGachaButton(PrileLin.NAButton button, GachaList listData, int index)
		{
			// Only sale types 11 to 14 change the button's texture rectangles; any other type
			// keeps the rectangles the button already had.
			switch (listData.saletype)
			{
				case 11:
					button.ButtonON(BUTTON_M_ON_RECT);
					button.ButtonOFF(BUTTON_M_OFF_RECT);
					button.ButtonNG(BUTTON_M_NG_RECT);
					break;
				case 12:
					button.ButtonON(BUTTON_M_ON_RECT_NEW);
					button.ButtonOFF(BUTTON_M_OFF_RECT_NEW);
					button.ButtonNG(BUTTON_M_NG_RECT_NEW);
					break;
				case 13:
					button.ButtonON(BUTTON_M_ON_RECT_ALL);
					button.ButtonOFF(BUTTON_M_OFF_RECT_ALL);
					button.ButtonNG(BUTTON_M_NG_RECT_ALL);
					break;
				case 14:
					button.ButtonON(BUTTON_M_ON_RECT_FILM);
					button.ButtonOFF(BUTTON_M_OFF_RECT_FILM);
					button.ButtonNG(BUTTON_M_NG_RECT_FILM);
					break;
			}
			
			// Every button is first reset to the active look and greyed only when its entry is
			// disabled or off sale, so reused buttons drop the state of the previous page.
			button.SetValid(false);
			button.ButtonType(0);
			
			if (listData.enabled == 0 || listData.onsale == 0)
			{
				button.SetValid(true);
				button.ButtonType(2);
			}
		}
		
		/// <summary>
		/// ガチャを引く通信処理
		/// </summary>
		/// <param name="index"></param>
		private void gachaCommunicateStart(int index)
		{
			// The draw request sends the gacha id and the sale type of the confirmed entry;
			// waitCommunicate then polls for the answer.
			DataBase.Inst().GachaBuy().Command(m_gachaInfo.id, m_gachaInfo.list[index].saletype);
			DataBase.Inst().Access(DataBase.Type.GachaBuy, true);
			m_mainFunc = waitCommunicate;
		}
		
		// 購入画面待機中
		private void purchaseDialogWait()
		{
			m_purchaseDialog.Proc();
		
			PrileLin.DialogBase.emResult result = m_purchaseDialog.Result;

			// Only Yes leaves the dialog; the silver text on button 8 is refreshed because a
			// purchase may have changed the balance.
			switch (result)
			{
			case PrileLin.DialogBase.emResult.Yes:
				// 所持ポイントが更新されるのでここで再取得
				UserInfo userInfo = DataBase.Inst().User().User();
				m_layout.GetButton(8).TextDraw(userInfo.silver.ToString());
				m_purchaseDialog.Close();
				m_mainFunc = Update;
				break;
			}
		}
		
		// データベース反映
		private void updateView()
		{
			UserInfo userInfo   = DataBase.Inst().User().User();
							
			//日付、コレクション更新
			Dictionary<string, GachaMst> gachaMst = DataBase.Inst().Master().Gacha();
			// Master data and collection state are looked up by the current page's gacha id. Note
			// that m_gachaInfo follows both the cursor and a banner jump.
			GachaMst data = gachaMst[m_buttonDatas[m_currentPage]];
			Dictionary<string, GachaInfo> gachaInfo = DataBase.Inst().GachaInfo().GachaInfo();
			
			// The counter is read from the page's gacha entry, for example "5 / 12".
			m_getNumTextMesh.Draw(gachaInfo[m_buttonDatas[m_currentPage]].posscnt.ToString() +" / "+ data.allcnt.ToString());

			
			// Reapplies each purchase button's textures and base state from the current page, then
			// setButtonData applies the page-wide greying and completion image on top of them.
			for(int i = 0; i < gachaInfo[m_buttonDatas[m_currentPage]].list.Count; i++)
			{
				setGachaButton(m_layout.GetButton(m_buttonsID[i]), gachaInfo[m_buttonDatas[m_currentPage]].list[i], i);
			}

			setButtonData(m_currentPage);
			setMiniButtonAndBannar();
			
			setTitleText(data.name);
		}
		
		/// <summary>
		/// バナーの情報を設定
		/// </summary>
		private void setBannerData()
		{
			// Same banner match as in Init, rerun because a page change alters m_gachaInfo.id.
			List<BannerMst> master = DataBase.Inst().Master().Banner();
			for(int i = 0; i < master.Count; i ++)
			{
				if(master[i].no == 3 && master[i].id == m_gachaInfo.id)
				{
					m_bannerButton.BannerData = master[i];
				}
			}
			m_bannerButton.ChangeTexture(CommonBanner.Ins().GetMaterial((int)m_currentPage + 7));
		}
		
		// バナーボタン通信まち
		private void waitBanner()
		{
			m_bannerButton.WaitCommunicate();
			
			// CommunicateWait keeps polling. Success fades out through the banner button, an error
			// opens the dialog, and any other phase leaves this state running.
			if (m_bannerButton.Type == PrileLin.BannerButton.enPhaseType.CommunicateWait)
			{
				return;
			}
			else if (m_bannerButton.Type == PrileLin.BannerButton.enPhaseType.CommunicateSuccess)
			{
				m_bannerButton.FadeOut(m_scene);
				m_mainFunc = BannerFadeWait;
			}
			else if (m_bannerButton.Type == PrileLin.BannerButton.enPhaseType.Error)
			{
				// エラー表示
				PrileLin.CommonDialog.Inst().Open(PrileLin.CommonDialog.emType.OK, PrileLin.CommonDialog.emSize.Large);
				PrileLin.CommonDialog.Inst().SetText("エラー", DataBase.Inst().ErrorMsg());
				m_mainFunc = errorDialogWait;
			}
		}
		
		// バナーフェードまち
		private void BannerFadeWait()
		{
			// m_mainFunc is not changed here, so this call repeats every frame.
			m_bannerButton.FadeOutWait(m_scene);
		}
		
		/// <summary>
		/// サウンドポイントチェック
		/// </summary>
		private void checkUserMoney(int index)
		{
			UserInfo userInfo = DataBase.Inst().User().User();
			int salePrice;
			int userPrice = 0;
			
			// The sale type decides which balance is checked: type 1 uses tickets, types 5 and 6
			// use points, and every other type except 0 uses silver.
			m_selectedSaleType = m_gachaInfo.list[index].saletype;
			if (m_selectedSaleType == 0) {
				// A locked free draw shows an OK dialog and stops here.
				if (!m_isFreeGachaAvailable) {
					PrileLin.CommonDialog.Inst().Open(PrileLin.CommonDialog.emType.OK, PrileLin.CommonDialog.emSize.Small);
					PrileLin.CommonDialog.Inst().SetText("1日1回しか購入できません。");
					m_mainFunc = wiatFreeGachaErrorDialog;
					return;	
				}
				// The free draw is compared against a balance of 0, so its confirm dialog opens
				// only when that entry's price is 0 or less.
				salePrice = m_gachaInfo.list[index].price;
				m_freeGachaTime = System.DateTime.Now;
			} else if (m_selectedSaleType == 1) {
				salePrice = m_gachaInfo.list[index].price;
				userPrice = userInfo.ticket;
			} else if (m_selectedSaleType == 5 || m_selectedSaleType == 6) {
				salePrice = m_gachaInfo.list[index].price;
				userPrice = userInfo.point;
			} else {
				salePrice = m_gachaInfo.list[index].price;
				userPrice = userInfo.silver;
			}
			
			if (userPrice >= salePrice)
			{
				PrileLin.CommonDialog.Inst().Open(PrileLin.CommonDialog.emType.YesNo, PrileLin.CommonDialog.emSize.Small);
				PrileLin.CommonDialog.Inst().SetText(getSaleTypeDialogText(m_selectedSaleType));
				m_mainFunc = dialogWait;
				m_selectedPurchaseIndex = index;
			}
			else
			{
				// A shortage of silver, tickets or a free draw opens the purchase dialog in
				// shortage mode, while a shortage of points only shows a message.
				if (m_selectedSaleType!=5 && m_selectedSaleType!=6)
				{
					m_purchaseDialog.Open(PrileLin.PurchaseGameMoneyDialog.emType.Shortage);
					m_mainFunc = purchaseDialogWait;
				}
				else
				{
					PrileLin.CommonDialog.Inst().Open(PrileLin.CommonDialog.emType.OK, PrileLin.CommonDialog.emSize.Small);
					PrileLin.CommonDialog.Inst().SetText("ポイントが足りません");
					m_mainFunc = wiatPointErrorDialog;
				}
			}
		}
		
		private void wiatPointErrorDialog()
		{
			// Same pattern as errorDialogWait: only Yes closes the dialog and returns to input.
			PrileLin.CommonDialog.Inst().Proc();
			
			PrileLin.DialogBase.emResult result = PrileLin.CommonDialog.Inst().Result;

			switch (result)
			{
			case PrileLin.DialogBase.emResult.Yes:
				PrileLin.CommonDialog.Inst().Close();
				m_mainFunc = Update;
				break;
			}
		}
		
		private void wiatFreeGachaErrorDialog()
		{
			// Same pattern as errorDialogWait: only Yes closes the dialog and returns to input.
			PrileLin.CommonDialog.Inst().Proc();
			
			PrileLin.DialogBase.emResult result = PrileLin.CommonDialog.Inst().Result;

			switch (result)
			{
			case PrileLin.DialogBase.emResult.Yes:
				PrileLin.CommonDialog.Inst().Close();
				m_mainFunc = Update;
				break;
			}
		}
		
		// ガチャ 確認ダイアログ
		private void dialogWait()
		{
			PrileLin.CommonDialog.Inst().Proc();
			
			PrileLin.DialogBase.emResult result = PrileLin.CommonDialog.Inst().Result;

			// Yes starts the draw for the index stored by checkUserMoney, No returns to input, and
			// any other result keeps this state polling.
			switch (result)
			{
			case PrileLin.DialogBase.emResult.Yes:
				PrileLin.CommonDialog.Inst().Close();
				gachaCommunicateStart(m_selectedPurchaseIndex);
				break;
			case PrileLin.DialogBase.emResult.No:
				PrileLin.CommonDialog.Inst().Close();
				m_mainFunc = Update;
				break;
			}
		}
		
		private void setTitleText(string title)
		{
			// The title mesh is created once at layout mesh 1 with font size 15, and later calls
			// only redraw its text.
			if (m_titleTextMesh == null)
			{
				m_titleTextMesh = new PrileLin.NATextMesh();
				m_titleTextMesh.Anchor(0);
				m_titleTextMesh.SetPositionToNAMesh(m_layout.GetMesh(1), PrileLin.NATextMesh.AnchorType.LEFT_MID, true);
				m_titleTextMesh.FontSize(15);
			}
		
			m_titleTextMesh.Draw(title);
		}
		
		private string getSaleTypeButtonText(int saleType)
		{
			string text = string.Empty;
			// Sale types 2 to 4 show the price of list entries 0 to 2 with "Ｇ", and types 5 and 6
			// show entries 0 and 1 with points. Any other type returns the empty string.
			switch (saleType)
			{
			case 0:
				text = "1日1回無料";
				break;
			case 1:
				text = "無料券1枚";
				break;
			case 2:
				text = string.Format("{0}Ｇ", m_gachaInfo.list[0].price.ToString());
				break;
			case 3:
				text = string.Format("{0}Ｇ", m_gachaInfo.list[1].price.ToString());
				break;
			case 4:
				text = string.Format("{0}Ｇ", m_gachaInfo.list[2].price.ToString());
				break;
			case 5:
				text = string.Format("{0}ポイント", m_gachaInfo.list[0].price.ToString());
				break;
			case 6:
				text = string.Format("{0}ポイント", m_gachaInfo.list[1].price.ToString());
				break;
			}

			return text;
		}
		
		private string getSaleTypeDialogText(int saleType)
		{
			string text = string.Empty;
			string cost = string.Empty;
			// The title is read from m_titleTextMesh, so setTitleText must have run first. Types
			// 11 to 13 use the price and count of list entries 0 to 2, type 14 uses only the price
			// of entry 3, and any other sale type returns the empty string.
			switch (saleType)
			{
			case 0:
				text = string.Format("無料で\n{0}を1回購入します",  m_titleTextMesh.text + System.Environment.NewLine);
				break;
			case 1:
				text = string.Format("ボイコレ無料券を1枚消費して\n{0}を1回購入します", m_titleTextMesh.text + System.Environment.NewLine);
				break;
			case 11:
				cost = m_gachaInfo.list[ 0 ].cnt.ToString();
				text = string.Format("{0}Gを消費して\n{1}を{2}回購入します", m_gachaInfo.list[0].price.ToString(), m_titleTextMesh.text + System.Environment.NewLine, cost);
				break;
			case 12:
				cost = m_gachaInfo.list[ 1 ].cnt.ToString();
				text = string.Format("{0}Gを消費して\n{1}を{2}回購入します", m_gachaInfo.list[1].price.ToString(), m_titleTextMesh.text + System.Environment.NewLine, cost);
				break;
			case 13:
				cost = m_gachaInfo.list[ 2 ].cnt.ToString();
				text = string.Format("{0}Gを消費して\n{1}を全て購入します", m_gachaInfo.list[2].price.ToString(), m_titleTextMesh.text + System.Environment.NewLine);
				break;
			case 14:
				cost = m_gachaInfo.list[ 3 ].cnt.ToString();
				text = string.Format("{0}Gを消費して\n残りのアニメフィルム\nを全て購入します", m_gachaInfo.list[3].price.ToString());
				break;
			}

			return text;
		}
	}
}
