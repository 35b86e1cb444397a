/*
 * Runs a single gacha purchase screen as a per-frame state machine: Proc calls whatever method
 * m_mainFunc holds, and each state picks the next one. Load and IsDone bring in the layout and
 * then the currency purchase dialog. Init parents the meshes and works out whether the once-daily
 * free draw is open, then changeTextureLoadWait fills the view and fades in. OnButton either pages
 * to another gacha, hiding the parent for five frames in moveButtons, or routes through change to
 * another scene, a dialog or checkUserMoney. A confirmed purchase sends a GachaBuy request, copies
 * the returned items and balances into caches, and fades out to the result scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrileLin;

namespace MilaLia {

/// <summary>
/// Shows one gacha page at a time. m_gachaInfo is replaced as the player pages or follows a banner,
/// and most helpers read either it or m_buttonDatas[m_currentPage].
/// </summary>
public class SceneGacha : Scene
{
	private NALayOut m_layout;

	/// <summary>
	/// Both cursors are fetched from the layout in setViewData, so anything that reads them must
	/// run after that.
	/// </summary>
	private NAButton m_leftCursor;
	private NAButton m_rightCursor;
	/// <summary>
	/// Number of gacha pages, equal to the entry count of m_buttonDatas.
	/// </summary>
	private int m_pageNum;
	/// <summary>
	/// Zero-based page index and key into m_buttonDatas.
	/// </summary>
	private int m_currentPage;
	/// <summary>
	/// Root object for the page's meshes and buttons, so SetActiveRecursively can hide or show them
	/// together during a page change.
	/// </summary>
	private GameObject m_parent = null;

	private List<NAButton> m_buttons = new List<NAButton>();
	/// <summary>
	/// Layout ids of the three purchase buttons, index-aligned with m_gachaInfo.list. change maps
	/// the pressed ids 13, 15 and 17 back to list indices 0, 1 and 2.
	/// </summary>
	private readonly int[] m_buttonsID = { 13, 15, 17 };

	private List<NAMesh> m_completeIcons = new List<NAMesh>();
	/// <summary>
	/// Layout ids of the complete icons, index-aligned with m_buttons.
	/// </summary>
	private readonly int[] m_completeIconsID = { 12, 14, 16 };

	private const int COLUMN_MAX = 2;
	// テクスチャの開始座標
	private const int TEXTURE_RECT_Y = 510;
	/// <summary>
	/// Size of one talisman cell on the texture. changeTalismanTesture steps by this size plus
	/// TEXTURE_OFFSET to reach a cell.
	/// </summary>
	private const int TEXTURE_RECT_X = 390;
	// スプライトの開始座標
	private const int COMP_REXT_Y = 340;
	/// <summary>
	/// Size of one cell of mesh 24, stepped the same way as the talisman cells.
	/// </summary>
	private const int COMP_REXT_X = 430;
	// UVをずらす量
	private const int TEXTURE_OFFSET = 2;
	// ボタンの数
	private const int BUTTON_COUNT = 3;

	// ボタン種別
	private const int BUTTON_TYPE_NORMAL = 0;
	private const int BUTTON_TYPE_INVALID = 2;

	// ボタンの座標
	// メダル1の
	static readonly Rect BUTTON_M_OFF_RECT_1 = new Rect(1, 1, COMP_REXT_X, 110);
	/// <summary>
	/// Medal frames share one column at x 1. Each frame is 110 tall and the next one starts 111
	/// lower (1, 112, 223, ...), and the rows go OFF, ON, NG for each price.
	/// </summary>
	static readonly Rect BUTTON_M_ON_RECT_1 = new Rect(1, 112, COMP_REXT_X, 110);
	static readonly Rect BUTTON_M_NG_RECT_1 = new Rect(1, 223, COMP_REXT_X, 110);
	
	// メダル10
	static readonly Rect BUTTON_M_OFF_RECT_10 = new Rect(1, 334, COMP_REXT_X, 110);
	static readonly Rect BUTTON_M_ON_RECT_10 = new Rect(1, 445, COMP_REXT_X, 110);
	static readonly Rect BUTTON_M_NG_RECT_10 = new Rect(1, 556, COMP_REXT_X, 110);
	
	// メダル35
	static readonly Rect BUTTON_M_OFF_RECT_35 = new Rect(1, 667, COMP_REXT_X, 110);
	static readonly Rect BUTTON_M_ON_RECT_35 = new Rect(1, 778, COMP_REXT_X, 110);
	static readonly Rect BUTTON_M_NG_RECT_35 = new Rect(1, 889, COMP_REXT_X, 110);
	
	// ポイント1
	static readonly Rect BUTTON_P_OFF_RECT_1 = new Rect(COMP_REXT_X + TEXTURE_OFFSET, 340, COMP_REXT_X, 110);
	/// <summary>
	/// Point frames sit in a second column at x 430 + 2 = 432, starting at y 340 and using the same
	/// 111 step.
	/// </summary>
	static readonly Rect BUTTON_P_ON_RECT_1 = new Rect(COMP_REXT_X + TEXTURE_OFFSET, 451, COMP_REXT_X, 110);
	static readonly Rect BUTTON_P_NG_RECT_1 = new Rect(COMP_REXT_X + TEXTURE_OFFSET, 562, COMP_REXT_X, 110);

	// ポイント10
	static readonly Rect BUTTON_P_OFF_RECT_10 = new Rect(COMP_REXT_X + TEXTURE_OFFSET, 673, COMP_REXT_X, 110);
	static readonly Rect BUTTON_P_ON_RECT_10 = new Rect(COMP_REXT_X + TEXTURE_OFFSET, 784, COMP_REXT_X, 110);
	static readonly Rect BUTTON_P_NG_RECT_10 = new Rect(COMP_REXT_X + TEXTURE_OFFSET, 895, COMP_REXT_X, 110);

	/// <summary>
	/// Frame counter for moveButtons; it resets to 0 when the page is shown again.
	/// </summary>
	private int m_waitCount = 0;
	/// <summary>
	/// Maps each page index to a gacha id. setViewData fills it once, in the order the GachaInfo
	/// dictionary yields its values.
	/// </summary>
	private Dictionary<int, string> m_buttonDatas = new Dictionary<int, string>();

	private NATextMesh m_pageTextMesh = null;
	private NATextMesh m_titleTextMesh = null;
	private BannerButton m_bannerButton = null;

	private GachaInfo m_gachaInfo = null;

	private NATextMesh m_pointTextMesh = null;
	private NATextMesh m_ticketTextMesh = null;

	private NATextMesh m_explanationTextMesh = null;

	private NATextMesh m_getNumTextMesh = null;

	/// <summary>
	/// Set only after a purchase succeeds, so FadeOutWait opens the result scene instead of calling
	/// change.
	/// </summary>
	private bool m_isJumpResult = false;

	private PurchaseGameMoneyDialog m_purchaseDialog = null;

	/// <summary>
	/// Index of the entry the player confirmed, kept so dialogWait can send the request after Yes.
	/// </summary>
	private int m_selectedPurchaseIndex = 0;

	// 護符
	private NAMesh m_talisman = null;

	// 無料実績関連
	private bool m_isFreeGachaAvailable = true;
	/// <summary>
	/// Taken when the free draw is checked, but written to the save only after the server reports
	/// success.
	/// </summary>
	private DateTime m_freeGachaTime;
	/// <summary>
	/// -1 until a purchase button is checked; 0 marks the free daily draw in waitCommunicate.
	/// </summary>
	private int m_selectedSaleType = -1;

	/// <summary>
	/// Var int of the last pressed button. change switches on it after any fade has finished.
	/// </summary>
	private int m_id = -1;

	// コンストラクタ
	public SceneGacha(SceneMng scene,GachaInfo info)
	{
		// Only stores its inputs. Layout and dialog creation wait for Load, and all setup waits
		// for Init.
		m_scene = scene;
		m_gachaInfo = info;
	}

	//------------------------------------------------------------
	// ロード要求
	// 引　数:count	...	ロードカウンタ
	// 戻り値:無し
	//------------------------------------------------------------
	public override void Load(byte count)
	{
		// Load steps are matched by IsDone with the same count: 0 loads the layout and 1 loads the
		// purchase dialog.
		switch (count){
		case 0:
			m_layout = new NALayOut();
			m_layout.FileLoad("ui/gacha/gacha", OnButton, false);
			break;
		case 1:
			m_purchaseDialog = new PurchaseGameMoneyDialog(ref m_scene);
			m_purchaseDialog.Load(0);
			break;
		}
	}

	//------------------------------------------------------------
	// ロード完了待機
	// 引　数:count	...	ロードカウンタ
	// 戻り値:true		完了
	// 戻り値:false	ロード中
	//------------------------------------------------------------
	public override bool IsDone(byte count)
	{
		switch (count){
		case 0:
			if(m_layout.FileWait())
			{
				// Step 0 reports done only once the layout file is ready, and it calls OneMoreLoad
				// on the scene manager before returning.
				m_scene.OneMoreLoad();
				return true;
			}
			break;
		case 1:
			return m_purchaseDialog.IsDone(0);
		}
		return false;
	}

	//------------------------------------------------------------
	// 初期化
	// 引　数:無し
	// 戻り値:無し
	//------------------------------------------------------------
	public override void Init()
	{
		// ロード済みか
		if(m_scene.GetLoadCount() < 1) return;

		// 親を生成
		m_parent = new GameObject();
		m_parent.name = "SceneGacha::Parent";
		m_parent.layer = (int)LAYERDefine.emLayerID.UI;

		// 初期化
		m_selectedSaleType = -1;

		// 親子関係
		m_layout.GetMesh(24).Parent(m_parent);
		// Places these layout elements under m_parent so a page change hides and shows them with
		// everything else.
		m_layout.GetButton(27).Parent(m_parent);
		m_layout.GetMesh(11).Parent(m_parent);
		m_layout.GetMesh(7).Parent(m_parent);
		m_layout.GetButton(8).Parent(m_parent);

		// 非表示
		m_layout.GetMesh(25).Visible(false);
		m_layout.GetMesh(26).Visible(false);

		// バナー設定
		m_isJumpResult = false;
		// Button 18 is wrapped as the banner, and change and OnButton treat id 18 as a banner
		// press.
		m_bannerButton = new BannerButton(m_layout.GetButton(18));
		m_talisman = m_layout.GetMesh(7);
		List<BannerMst> banners = DataBase.Inst().Master().Banner();
		for(int i = 0; i < banners.Count; ++i)
		{
			// The loop does not break, so when several entries have no 3 and this gacha's id, the
			// last one wins. If none matches, BannerData is not assigned here.
			if(banners[i].no == 3 && banners[i].id == m_gachaInfo.id)
			{
				// ガチャIDと紐づいているか
				NADebug.Log("G_ID:" + banners[i].id);
				// バナー設定
				m_bannerButton.BannerData = banners[i];
			}
		}

		// 無料実績設定
		m_isFreeGachaAvailable = true;
		// An empty or missing saved time leaves the free draw available.
		if(!string.IsNullOrEmpty(NAFileSave.Inst().GachaTime()))
		{
			bool isValid = true;
			DateTime tmpTime;
			// A saved string that DateTime.TryParse rejects also leaves the draw available.
			if(!DateTime.TryParse(NAFileSave.Inst().GachaTime(), out tmpTime))
			{
				// 変換に失敗したら何もしない
				isValid = false;
			}

			if(isValid)
			{
				// 時刻の変換に成功し、次に購入可能になる時刻を過ぎていない時だけフラグをfalseにする
				int hour = tmpTime.Hour;
				// Sets the next free time to 04:00. A draw saved at 02:30 reopens at 04:00 the
				// same day, and one saved at 10:00 reopens at 04:00 the next day.
				if(hour < 4)
				{
					// 時間が4時より前なら購入可能になる時刻を当日の4時にセット
					tmpTime = new DateTime(tmpTime.Year, tmpTime.Month, tmpTime.Day, 4, 0, 0);
				}
				else
				{
					// 時間が4時より前でなければ「購入可能になる時刻が1日後の4時」の時刻をセットする
					tmpTime = tmpTime.AddDays(1);
					tmpTime = new DateTime(tmpTime.Year, tmpTime.Month, tmpTime.Day, 4, 0, 0);
				}

				// The draw stays locked only while that 04:00 moment is still ahead of the local
				// clock.
				if(tmpTime > DateTime.Now) m_isFreeGachaAvailable = false;
			}
		}

		//初期化完了
		m_mainFunc = changeTextureLoadWait;
	}

	//------------------------------------------------------------
	// 解放
	// 引　数:無し
	// 戻り値:無し
	//------------------------------------------------------------
	public override void Release()
	{
		// Each handle is nulled after it is freed, so a second Release skips it.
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

		if(m_pointTextMesh != null)
		{
			m_pointTextMesh.Release();
			m_pointTextMesh = null;
		}

		if(m_ticketTextMesh != null)
		{
			m_ticketTextMesh.Release();
			m_ticketTextMesh = null;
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

		if (m_purchaseDialog != null)
		{
			m_purchaseDialog.Release();
			m_purchaseDialog = null;
		}
		if (m_bannerButton != null)
		{
			m_bannerButton = null;
		}
		// These lists are cleared because setViewData appends to them, and m_buttonDatas.Add would
		// throw on keys that already exist.
		m_completeIcons.Clear();
		m_buttons.Clear();
		m_buttonDatas.Clear();
	}

	//------------------------------------------------------------
	// 毎フレーム毎の処理
	// 引　数:無し
	// 戻り値:無し
	//------------------------------------------------------------
	public override void Proc()
	{
		// Each state method assigns the next m_mainFunc. A null value leaves the scene idle.
		if(m_mainFunc != null)m_mainFunc();
	}

	//------------------------------------------------------------
	// フェードイン開始
	// 引　数:無し
	// 戻り値:無し
	//------------------------------------------------------------
	private void FadeIn()
	{
		m_fade.FadeIn(0, true);
		// FadeIn runs once; the next frame starts polling FadeInWait.
		m_mainFunc = FadeInWait;
	}

	//------------------------------------------------------------
	// フェード終了待ち
	// 引　数:無し
	// 戻り値:無し
	//------------------------------------------------------------
	private void FadeInWait()
	{
		// Moves to Update once EndFlg returns false. Until then the layout is not processed, so
		// buttons get no input.
		if(!m_fade.EndFlg()) m_mainFunc = Update;
	}

	//------------------------------------------------------------
	// メイン
	// 引　数:無し
	// 戻り値:無し
	//------------------------------------------------------------
	private void Update()
	{
		// Processes the layout, which is where OnButton is called from.
		if(m_layout != null) m_layout.Proc();
	}
	
	//------------------------------------------------------------
	// フェードアウト開始
	// 引　数:無し
	// 戻り値:無し
	//------------------------------------------------------------
	private void FadeOut()
	{
		m_fade.FadeOut(0);
		m_mainFunc = FadeOutWait;
	}

	//------------------------------------------------------------
	// フェード終了待ち
	// 引　数:無し
	// 戻り値:無し
	//------------------------------------------------------------
	private void FadeOutWait()
	{
		if(!m_fade.EndFlg())
		{
			// After a purchase, the stored last-gacha data is cleared and saved before the result
			// scene is opened.
			if(m_isJumpResult)
			{
				// 最後に引いたガチャの情報を初期化
				NAFileSave.Inst().Menu().gacha.Clear();
				NAFileSave.Inst().FileSave(NAFileSave.Type.GACHA);

				m_scene.ChangeScene(new SceneGachaResult(m_scene, m_gachaInfo.id, false, 1, m_gachaInfo));
			}
			else
			{
				// For every other button the id in m_id is handled by change on the next frame.
				m_mainFunc = change;
			}
		}
	}

	//------------------------------------------------------------
	// シーン切り替え
	// 引　数:無し
	// 戻り値:無し
	//------------------------------------------------------------
	private void change()
	{
		const int BUTTON_TOP = 3;
		const int BUTTON_GACHA = 8;
		const int BUTTON_SHOP = 27;
		// Scene-change cases break through to set m_mainFunc to null. Cases that keep this scene
		// alive set their own state and return.
		switch(m_id){
		// トップに戻る
		case BUTTON_TOP:
			m_scene.ChangeScene(new SceneGachaTop(m_scene, true, 1));
			break;
		// 購入
		case 13:
			// Purchase buttons pass the list index that matches their position in m_buttonsID.
			checkUserMoney(0);
			return;
		case 15:
			checkUserMoney(1);
			return;
		case 17:
			checkUserMoney(2);
			return;
		// ガチャの内容一覧を見る
		case BUTTON_GACHA:
			m_scene.ChangeScene(new SceneGachaContentList(m_scene, m_gachaInfo));
			break;
		case 9:
			// Opens the currency dialog without a shortage; purchaseDialogWait polls it.
			m_purchaseDialog.Open(PurchaseGameMoneyDialog.emType.Normal);
			m_mainFunc = purchaseDialogWait;
			return;
		// コレクションを見る
		case BUTTON_SHOP:
			m_scene.ChangeScene(new SceneCollectionTop(m_scene, 0));
			break;
		case 18:
			// A banner jump happens now unless it is still waiting on communication, in which case
			// waitBanner polls it.
			if(m_bannerButton.JumpSceneCheck() != BannerButton.enPhaseType.CommunicateWait)
			{
				// 通信待機中ではなかったら
				m_bannerButton.JumpScene(m_scene);
				m_mainFunc = Update;
			}
			else
			{
				// 通信待機中だったら
				m_mainFunc = waitBanner;
			}
			return;
		}
		// Also reached for any id with no case, which leaves the scene idle.
		m_mainFunc = null;
	}

	private void ItemUpdate()
	{
		// Refreshes the cached user item for every item returned by the last GachaBuy response.
		List<GachaItem> items = DataBase.Inst().GachaBuy().Item();
		for(int i = 0; i < items.Count; i++)
		{
			UIUtil.UpdateUserItemCache(items[i].itemtype, items[i].itemid);
		}
	}
	
	private void waitCommunicate()
	{
		// Waits until the database request finishes, then branches on ErrorCode: 0 commits the
		// result and anything else shows the error message.
		if(DataBase.Inst().IsDone(true))
		{
			if(DataBase.Inst().ErrorCode() == 0)
			{
				if(m_selectedSaleType == 0)
				{
					// Only the free draw (type 0) locks the daily slot and saves m_freeGachaTime,
					// and it does so only after the server has confirmed.
					m_isFreeGachaAvailable = false;
					NAFileSave.Inst().GachaTime(m_freeGachaTime.ToString());
					NAFileSave.Inst().FileSave(NAFileSave.Type.GACHA_TIME);
				}

				ItemUpdate();
				UserUpdate();
				m_isJumpResult = true;
				// FadeOut leads to FadeOutWait, which sees m_isJumpResult and opens the result
				// scene.
				m_mainFunc = FadeOut;
			}
			else
			{
				CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
				CommonDialog.Inst().SetText("エラー", DataBase.Inst().ErrorMsg());
				m_mainFunc = errorDialogWait;
			}
		}
	}

	private void UserUpdate()
	{
		// Copies point, silver and ticket balances from the purchase response into the cached user
		// record, so later screens show the new amounts.
		GachaMoney money = DataBase.Inst().GachaBuy().Money();
		UserInfo user = DataBase.Inst().User().User();

		user.point  = money.point;
		user.silver = money.silver;
		user.ticket = money.ticket;
	}

	private void errorDialogWait()
	{
		// Waits for OK on the shared dialog, closes it, and goes back to Update. No other result
		// is handled.
		CommonDialog.Inst().Proc();
		
		switch(CommonDialog.Inst().Result){
		case DialogBase.emResult.Yes:
			CommonDialog.Inst().Close();
			m_mainFunc = Update;
			break;
		}
	}

	private void setViewData()
	{
		// ガチャデータ
		Dictionary<string, GachaMst> gachai = DataBase.Inst().Master().Gacha();
		// Indexing throws KeyNotFoundException if the master data has no gacha with this id.
		GachaMst gacha = gachai[m_gachaInfo.id];
		setTitleText(gacha.name);

		// ユーザーデータ
		UserInfo user = DataBase.Inst().User().User();
		if(m_pointTextMesh == null)
		{
			// ポイント
			m_pointTextMesh = new NATextMesh();
			// Each text mesh is created only once and then redrawn, so calling this again would
			// not stack meshes.
			m_pointTextMesh.SetPositionToNAMesh(m_layout.GetMesh(21),NATextMesh.AnchorType.CENTER_MID, true);
		}
		m_pointTextMesh.Draw(user.point.ToString());

		if(m_ticketTextMesh == null)
		{
			// 無料券
			m_ticketTextMesh = new NATextMesh();
			m_ticketTextMesh.SetPositionToNAMesh(m_layout.GetMesh(22), NATextMesh.AnchorType.CENTER_MID, true);
		}
		m_ticketTextMesh.Draw(user.ticket.ToString());

		if(m_explanationTextMesh == null)
		{
			// 説明文
			m_explanationTextMesh = new NATextMesh();
			m_titleTextMesh.Align((int)NATextMesh.AlignType.LEFT);
			m_explanationTextMesh.SetPositionToNAMesh(m_layout.GetMesh(19), NATextMesh.AnchorType.LEFT_UP, true);
		}

		if(m_getNumTextMesh == null)
		{
			m_getNumTextMesh = new NATextMesh();
			m_getNumTextMesh.SetPositionToNAMesh(m_layout.GetMesh(23), NATextMesh.AnchorType.CENTER_MID, true);
		}
		// Shows the owned count over the total, for example posscnt 4 and allcnt 20 give "4 / 20".
		m_getNumTextMesh.Draw(m_gachaInfo.posscnt.ToString() + " / " + gacha.allcnt.ToString());
		m_getNumTextMesh.Parent(m_parent);

		// Button 9 shows the silver balance, and pressing it opens the currency dialog in change.
		m_layout.GetButton(9).TextDraw(user.silver.ToString());

		// カーソル
		m_leftCursor  = m_layout.GetButton(4);
		m_rightCursor = m_layout.GetButton(5);
		// Both cursors start hidden. setCursor reveals the ones that apply.
		m_leftCursor.Visible(false);
		m_rightCursor.Visible(false);

		// 購入ボタン
		for(int i = 0; i < m_buttonsID.Length; i++)
		{
			// Appends, so this method must run only once for each Init/Release cycle.
			m_buttons.Add(m_layout.GetButton(m_buttonsID[i]));
			m_buttons[i].Parent(m_parent);
			// Shifts each purchase button's hit area by -180 on x.
			m_buttons[i].SetColisionOffset(-180, 0);
		}

		// コンプICON
		for(int i = 0; i < m_completeIconsID.Length; i++)
		{
			m_completeIcons.Add(m_layout.GetMesh(m_completeIconsID[i]));
			m_completeIcons[i].Parent(m_parent);
			m_completeIcons[i].Visible(false);
		}

		// ページ
		Dictionary<string, GachaInfo> pickups = DataBase.Inst().GachaInfo().GachaInfo();
		int count = 0;
		foreach(GachaInfo info in pickups.Values)
		{
			// The page whose id matches the gacha passed in becomes the starting page. If none
			// matches, m_currentPage keeps its previous value.
			if(info.id == m_gachaInfo.id) m_currentPage = count;
			m_buttonDatas.Add(count, info.id);
			count++;
		}
		m_pageNum = m_buttonDatas.Count;

		// ボタン座標セット
		for(int i = 0; i < m_gachaInfo.list.Count; ++i)
		{
			// One button is set up per list entry. More than three entries would go past
			// m_buttonsID and throw.
			setGachaButton(m_layout.GetButton(m_buttonsID[i]), m_gachaInfo.list[i], i);
		}
	}

	private void OnButton(NAButton button)
	{
		// IDを取得
		m_id = button.GetVarInt();

		// Id 3 plays SE003; every other button plays SE001.
		if(m_id == 3)
		{
			CommonSE.Inst().Play(CommonSE.SE_TYPE.SE003);
		}
		else
		{
			CommonSE.Inst().Play(CommonSE.SE_TYPE.SE001);
		}

		// バナーの場合またいで遷移するか元々の挙動を行うか
		if(m_id == 18)
		{
			// Transition 1 pages inside this scene to the gacha named in extraprm and uses its seq
			// as the page index. Other banners go to change.
			if(m_bannerButton.BannerData.transitionno == 1)
			{
				// 遷移番号1だったら遷移先へまたいで移動
				Dictionary<string, GachaMst> gachai = DataBase.Inst().Master().Gacha();
				string gID = m_bannerButton.BannerData.extraprm;
				// seq is used directly as a key into m_buttonDatas, so it has to equal that
				// gacha's page index.
				m_currentPage = gachai[gID].seq;
				Dictionary<string, GachaInfo> pickups = DataBase.Inst().GachaInfo().GachaInfo();
				m_gachaInfo = pickups[m_buttonDatas[m_currentPage]];
				
				// 親を非表示
				m_parent.SetActiveRecursively(false);
				
				// ボタンデータを設定
				setButtonData(m_currentPage);
				
				// カーソル
				m_leftCursor.Visible(false);
				m_rightCursor.Visible(false);

				m_mainFunc = moveButtons;
			}
			else
			{
				// それ以外はバナーと同じ処理を行う
				m_mainFunc = change;
			}
			return;
		}
		
		// Ids 3, 8 and 27 leave the scene, so they fade out first. change then picks the
		// destination.
		if(m_id == 3 || m_id == 8 || m_id == 27)
		{
			m_mainFunc = FadeOut;
			return;
		}
		if(m_id == m_leftCursor.GetVarInt() ||
		   m_id == m_rightCursor.GetVarInt())
		{
			// ページカーソルを動かす
			if(m_id == m_leftCursor.GetVarInt())
			{
				// setCursor hides the cursor at each end of the range, which keeps the index
				// within 0..m_pageNum-1.
				m_currentPage--;
			}
			else
			{
				m_currentPage++;
			}
			Dictionary<string, GachaInfo> pickups = DataBase.Inst().GachaInfo().GachaInfo();
			m_gachaInfo = pickups[m_buttonDatas[m_currentPage]];
			// 親を非表示
			m_parent.SetActiveRecursively(false);

			// バナー
			m_layout.GetButton(18).Visible(false);
			// Button visibility for the new page is set while the parent is hidden.
			setButtonData(m_currentPage);

			// カーソル
			m_leftCursor.Visible(false);
			m_rightCursor.Visible(false);

			Dictionary<string, GachaMst> gachai = DataBase.Inst().Master().Gacha();
			// The first time a gacha's seq is viewed, it is recorded in the menu save's shop map
			// with false.
			if(!NAFileSave.Inst().Menu().shop.ContainsKey(gachai[m_gachaInfo.id].seq))
			{
				// 初見なら追加
				NAFileSave.Inst().Menu().shop.Add(gachai[m_gachaInfo.id].seq, false);
			}
			m_mainFunc = moveButtons;
		}
		else
		{
			m_mainFunc = change;
		}
	}

	private void moveButtons()
	{
		m_waitCount++;
		// Keeps the page hidden for five frames. On the fifth call it reveals the page and redraws
		// it.
		if(m_waitCount >= 5)
		{
			m_waitCount = 0;

			// 親を表示
			m_parent.SetActiveRecursively(true);

			m_layout.GetButton(18).Visible(true);

			m_mainFunc = Update;

			// updateView must come first, because setButtonData already ran and setGachaButton
			// resets every shown button to normal before re-marking the disabled ones.
			updateView();

			// カーソル
			setCursor();

			// ページ
			setPageText();

			changeTalismanTesture();
			setBannerData();
		}
	}

	private void setCursor()
	{
		// With zero or one page, neither cursor shows.
		if(m_pageNum <= 1)
		{
			m_leftCursor.Visible(false);
			m_rightCursor.Visible(false);
		}
		else
		{
			// With 3 pages: page 2 shows only left and page 1 shows both. Page 0 shows right, and
			// left stays hidden because every path here hid both cursors first.
			if(m_currentPage == m_pageNum-1)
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
	}

	/// <summary>
	/// Decides visibility and the invalid state of each purchase button for the page at startIndex,
	/// then chooses between the buttons and the complete display.
	/// </summary>
	private void setButtonData(int startIndex)
	{
		Dictionary<string, GachaInfo> pickups = DataBase.Inst().GachaInfo().GachaInfo();

		int invalidNum = 0;
		int completeCount = 0;
		string id = m_buttonDatas[startIndex];

		// Every button is hidden first. Only indices below the page's list count are shown again,
		// so a page with two entries hides the third button.
		for(int i = 0; i < m_buttons.Count; i++)
		{
			// コンプアイコン初期化
			m_completeIcons[i].Visible(false);

			// ボタン初期化
			m_buttons[i].Visible(false);

			if(i < pickups[id].list.Count)
			{
				m_buttons[i].Visible(true);
				
				// The complete check reads list entry 0 for every index. When that entry is
				// disabled but on sale, each shown button is marked invalid and counted complete.
				if(pickups[id].list[0].enabled == 0 &&
				   pickups[id].list[0].onsale != 0)
				{
					// コンプなら
					m_buttons[i].SetValid(true);
					m_buttons[i].ButtonType(BUTTON_TYPE_INVALID);
					invalidNum++;
					completeCount++;
				}
				else if(pickups[id].list[i].enabled == 0 ||
				   pickups[id].list[i].onsale == 0)
				{
					// 無効なら
					m_buttons[i].SetValid(true);
					m_buttons[i].ButtonType(BUTTON_TYPE_INVALID);
					invalidNum++;
				}
			}
		}

		// 全て交換完
		if(completeCount >= pickups[id].list.Count)
		{
			// ボタン全て非表示
			for(int i = 0; i < m_buttons.Count; i++)
			{
				// Reached when every entry counts as complete, and also when the list is empty,
				// because 0 >= 0.
				m_buttons[i].Visible(false);
			}

			// コンプボタン表示
			m_layout.GetMesh(24).Visible(true);
			m_layout.GetButton(27).Visible(true);
		}
		else
		{
			m_layout.GetMesh(24).Visible(false);
			m_layout.GetButton(27).Visible(false);
		}
	}
	
	private void changeTextureLoadWait()
	{
		// Builds the view in a fixed order: setViewData creates the text meshes and fills
		// m_buttonDatas, which setButtonData and setPageText depend on.
		setViewData();
		
		setButtonData(m_currentPage);
		
		// カーソル
		setCursor();

		// ページ
		setPageText();

		changeTalismanTesture();

		// Banner materials are picked by 3 plus the page index, so page 0 uses material 3.
		m_bannerButton.ChangeTexture(CommonBanner.Ins().GetMaterial(3 + m_currentPage));

		CommonBGM.Inst().Play(CommonBGM.BGM_TYPE.BGM015);
		m_mainFunc = FadeIn;
	}

	// ページを書く
	private void setPageText()
	{
		if(m_pageTextMesh == null)
		{
			m_pageTextMesh = new NATextMesh();
			m_pageTextMesh.SetPositionToNAMesh(m_layout.GetMesh(6),NATextMesh.AnchorType.CENTER_MID,false);
		}
		// The text mesh anchored to mesh 6 is created on first use; UIUtil.SetPageText formats the
		// current page against the total.
		UIUtil.SetPageText(m_pageTextMesh, m_currentPage, m_pageNum);
	}

	private void setGachaButton(NAButton button,GachaList list,int index)
	{
		// saletype 0 メダル 1回 無料 
		// saletype 1 メダル 1回 無料券 
		// saletype 2 メダル 1回
		// saletype 3 メダル 10回
		// saletype 4 メダル 35回
		// saletype 5 ポイント 1回 
		// saletype 6 ポイント 10回 

		switch(list.saletype)
		{
		// メダル1
		case 0:
			// Types 0, 1 and 2 all use the single-draw medal frames. A saletype outside 0–6 keeps
			// whatever frames the button already had.
			button.ButtonON(BUTTON_M_ON_RECT_1);
			button.ButtonOFF(BUTTON_M_OFF_RECT_1);
			button.ButtonNG(BUTTON_M_NG_RECT_1);
			break;
		case 1:
			button.ButtonON(BUTTON_M_ON_RECT_1);
			button.ButtonOFF(BUTTON_M_OFF_RECT_1);
			button.ButtonNG(BUTTON_M_NG_RECT_1);
			break;
		case 2:
			button.ButtonON(BUTTON_M_ON_RECT_1);
			button.ButtonOFF(BUTTON_M_OFF_RECT_1);
			button.ButtonNG(BUTTON_M_NG_RECT_1);
			break;
		// メダル10
		case 3:
			button.ButtonON(BUTTON_M_ON_RECT_10);
			button.ButtonOFF(BUTTON_M_OFF_RECT_10);
			button.ButtonNG(BUTTON_M_NG_RECT_10);
			break;
		// メダル35
		case 4:
			button.ButtonON(BUTTON_M_ON_RECT_35);
			button.ButtonOFF(BUTTON_M_OFF_RECT_35);
			button.ButtonNG(BUTTON_M_NG_RECT_35);
			break;
		// ポイント1
		case 5:
			button.ButtonON(BUTTON_P_ON_RECT_1);
			button.ButtonOFF(BUTTON_P_OFF_RECT_1);
			button.ButtonNG(BUTTON_P_NG_RECT_1);
			break;
		// ポイント10
		case 6:
			button.ButtonON(BUTTON_P_ON_RECT_10);
			button.ButtonOFF(BUTTON_P_OFF_RECT_10);
			button.ButtonNG(BUTTON_P_NG_RECT_10);
			break;
		}
		// Resets the button to normal before the enabled and onsale check below. Invalid is marked
		// by pairing SetValid(true) with BUTTON_TYPE_INVALID.
		button.SetValid(false);
		button.ButtonType(BUTTON_TYPE_NORMAL);

		string saleTypeStr = string.Empty;
		string labelStr = string.Empty;
		if(!string.IsNullOrEmpty(list.label)) labelStr = list.label;
		// The label has two lines: the price or type text, then the entry's label, or an empty
		// line when the label is null or empty.
		saleTypeStr = getSaleTypeButtonText(list.saletype) + "\n" + labelStr;

		button.TextDraw(saleTypeStr);
		button.TextAlign((int)NATextMesh.AlignType.CENTER);
		button.TextFontSize(10);
		// Moves the text 115 to the right, the opposite direction from the -180 collision shift.
		button.SetTextOffset(new Vector2(115, 0));

		// 無効ボタン設定
		if(list.enabled == 0 ||
		   list.onsale  == 0)
		{
			// 無効なら
			button.SetValid(true);
			button.ButtonType(BUTTON_TYPE_INVALID);
		}
	}

	private void gachaCommunicateStart(int index)
	{
		// Sends the gacha id and the chosen entry's saletype, then waitCommunicate polls until the
		// request finishes.
		DataBase.Inst().GachaBuy().Command(m_gachaInfo.id, m_gachaInfo.list[index].saletype);
		DataBase.Inst().Access(DataBase.Type.GachaBuy, true);
		m_mainFunc = waitCommunicate;
	}

	// ゲーム内通貨購入ダイアログ
	private void purchaseDialogWait()
	{
		// Only Yes is handled. It refreshes the silver on button 9 from the cached user, closes
		// the dialog and returns to Update.
		m_purchaseDialog.Proc();
		switch(m_purchaseDialog.Result)
		{
		case DialogBase.emResult.Yes:
		{
			UserInfo user = DataBase.Inst().User().User();
			m_layout.GetButton(9).TextDraw(user.silver.ToString());
			m_purchaseDialog.Close();
			m_mainFunc = Update;
		}
		break;
		}
	}

	// 値を更新する
	private void updateView()
	{
		// Relies on the text meshes that setViewData created, and redraws balances, counts,
		// buttons and title for m_buttonDatas[m_currentPage].
		UserInfo user = DataBase.Inst().User().User();
		m_pointTextMesh.Draw(user.point.ToString());
		m_ticketTextMesh.Draw(user.ticket.ToString());

		Dictionary<string, GachaMst> gachai = DataBase.Inst().Master().Gacha();
		GachaMst gacha = gachai[m_buttonDatas[m_currentPage]];
		Dictionary<string, GachaInfo> pickups = DataBase.Inst().GachaInfo().GachaInfo();
		m_getNumTextMesh.Draw(pickups[m_buttonDatas[m_currentPage]].posscnt.ToString() + " / " + gacha.allcnt.ToString());

		// ボタン座標セット
		for(int i = 0; i < pickups[m_buttonDatas[m_currentPage]].list.Count; ++i)
		{
			setGachaButton(m_layout.GetButton(m_buttonsID[i]), pickups[m_buttonDatas[m_currentPage]].list[i], i);
		}

		setTitleText(gacha.name);
	}

	// バナーデータ設定
	private void setBannerData()
	{
		// Same match rule as Init: banner no 3 with this gacha's id, and the last match wins. The
		// material is chosen by page index.
		List<BannerMst> banners = DataBase.Inst().Master().Banner();
		for(int i = 0; i < banners.Count; ++i)
		{
			if(banners[i].no == 3 && banners[i].id == m_gachaInfo.id)
			{
				m_bannerButton.BannerData = banners[i];
			}
		}
		m_bannerButton.ChangeTexture(CommonBanner.Ins().GetMaterial(3 + m_currentPage));
	}

	private void waitBanner()
	{
		// Advances the banner's request each frame. Success hands the fade to BannerFadeWait and
		// an error shows the shared dialog.
		m_bannerButton.WaitCommunicate();
		if(m_bannerButton.Type == BannerButton.enPhaseType.CommunicateWait)
		{
			// 何もしない
			return;
		}
		else if(m_bannerButton.Type == BannerButton.enPhaseType.CommunicateSuccess)
		{
			// バナーのシーンへ飛ばす
			m_bannerButton.FadeOut(m_scene);
			m_mainFunc = BannerFadeWait;
		}
		else if(m_bannerButton.Type == BannerButton.enPhaseType.Error)
		{
			// エラー
			CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
			CommonDialog.Inst().SetText("エラー", DataBase.Inst().ErrorMsg());
			m_mainFunc = errorDialogWait;
		}
	}

	private void BannerFadeWait()
	{
		// The banner button drives both the fade and the scene change from here on.
		m_bannerButton.FadeOutWait(m_scene);
	}

	private void checkUserMoney(int index)
	{
		UserInfo user = DataBase.Inst().User().User();

		int needed = 0;
		int now = 0;

		// Chooses which balance to compare with the price based on the entry's saletype, then
		// opens a confirm, shortage or error dialog.
		m_selectedSaleType = m_gachaInfo.list[index].saletype;
		// 1日1回無料は専用処理
		if(m_selectedSaleType == 0)
		{
			// 1日1回無料は当日購入済みかをチェック
			if(!m_isFreeGachaAvailable)
			{
				// 前回くじを引いた日付から、まだ購入できない時は表示
				CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Small);
				CommonDialog.Inst().SetText("1日1回しか購入できません。");
				m_mainFunc = wiatFreeGachaErrorDialog;
				return;
			}

			// For type 0 the balance stays 0, so the confirm opens only when the listed price is 0
			// or less; any other price leads to the shortage purchase dialog.
			needed = m_gachaInfo.list[index].price;
			m_freeGachaTime = System.DateTime.Now;
		}
		else if(m_selectedSaleType == 1)
		{
			// 無料券
			needed = m_gachaInfo.list[index].price;
			now = user.ticket;
		}
		else if(m_selectedSaleType == 5)
		{
			// ポイント
			needed = m_gachaInfo.list[index].price;
			now = user.point;
		}
		else if(m_selectedSaleType == 6)
		{
			// ポイント10回
			needed = m_gachaInfo.list[index].price;
			now = user.point;

		}
		else
		{
			// ゴールド
			needed = m_gachaInfo.list[index].price;
			// Types 2, 3 and 4, and any other value, are paid with silver.
			now = user.silver;
		}
		// Equal amounts pass. For example, 300 silver against a price of 300 opens the confirm
		// dialog.
		if(now >= needed)
		{
			CommonDialog.Inst().Open(CommonDialog.emType.YesNo, CommonDialog.emSize.Small);
			// ガチャの名前を取得
			CommonDialog.Inst().SetText(getSaleTypeDialogText(m_selectedSaleType));
			m_mainFunc = dialogWait;

			m_selectedPurchaseIndex = index;
		}
		else
		{
			// A shortage of anything other than points opens the currency dialog in Shortage mode.
			// Points cannot be bought this way, so they get a plain message.
			if(m_selectedSaleType != 5 && m_selectedSaleType != 6)
			{
				// ポイント以外が足りない時はゲーム内通貨購入へ
				m_purchaseDialog.Open(PurchaseGameMoneyDialog.emType.Shortage);
				m_mainFunc = purchaseDialogWait;
			}
			else
			{
				// ポイントが足りない時は足りないダイアログを出す
				CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Small);
				CommonDialog.Inst().SetText("ポイントが足りません");
				m_mainFunc = wiatPointErrorDialog;
			}
		}
	}

	private void wiatPointErrorDialog()
	{
		// Waits for OK and then goes back to Update without any other change.
		CommonDialog.Inst().Proc();
		switch(CommonDialog.Inst().Result)
		{
		case DialogBase.emResult.Yes:
			CommonDialog.Inst().Close();
			m_mainFunc = Update;
			break;
		}
	}

	private void wiatFreeGachaErrorDialog()
	{
		// Same as wiatPointErrorDialog, but for the free-draw lock message.
		CommonDialog.Inst().Proc();
		switch(CommonDialog.Inst().Result)
		{
		case DialogBase.emResult.Yes:
			CommonDialog.Inst().Close();
			m_mainFunc = Update;
			break;
		}
	}

	private void dialogWait()
	{
		// Yes closes the dialog and starts the purchase for m_selectedPurchaseIndex. No goes back
		// to Update.
		CommonDialog.Inst().Proc();
		switch(CommonDialog.Inst().Result){
		case DialogBase.emResult.Yes:
			CommonDialog.Inst().Close();
			gachaCommunicateStart(m_selectedPurchaseIndex);
			break;
		case DialogBase.emResult.No:
			CommonDialog.Inst().Close();
			m_mainFunc = Update;
			break;
		}
	}

	private void changeTalismanTesture()
	{
		// Picks the texture cell from the gacha's image number: two cells per row, with the
		// remainder as the column. Image 3 gives row 1, column 1, so the talisman moves to (392,
		// 512) and mesh 24 to (432, 342).
		Rect bgMeshRect  = m_talisman.UV();
		Dictionary<string, GachaMst> gachaIns = DataBase.Inst().Master().Gacha();
		GachaMst gacha = gachaIns[m_gachaInfo.id];

		// int.Parse throws if imagepass is not a plain integer.
		int imgNum = int.Parse(gacha.imagepass);

		int imgNumLine = imgNum/2;
		int imgNumSub = imgNum - (imgNumLine * 2);

		int talismanx = imgNumSub*(TEXTURE_RECT_X + TEXTURE_OFFSET);
		int titlex = imgNumSub*(COMP_REXT_X + TEXTURE_OFFSET);

		// A zero coordinate is moved to 2, so image 0 lands at (2, 2) on both textures rather than
		// at the edge.
		if (talismanx == 0) talismanx += TEXTURE_OFFSET;
		if (titlex == 0) titlex += TEXTURE_OFFSET;

		int talismany = imgNumLine * (TEXTURE_RECT_Y + TEXTURE_OFFSET);
		int titley = imgNumLine * (COMP_REXT_Y + TEXTURE_OFFSET);

		if (talismany == 0) talismany += TEXTURE_OFFSET;
		if (titley == 0) titley += TEXTURE_OFFSET;

		bgMeshRect.Set(talismanx, talismany, bgMeshRect.width, bgMeshRect.height);
		m_talisman.UV(bgMeshRect);

		// Mesh 24 reuses the same cell indices but with its own cell size, while keeping its width
		// and height.
		bgMeshRect = m_layout.GetMesh(24).UV();
		bgMeshRect.Set(titlex, titley, bgMeshRect.width, bgMeshRect.height);
		m_layout.GetMesh(24).UV(bgMeshRect);
	}

	private void setTitleText(string title)
	{
		// Created on first use. getSaleTypeDialogText reads its text, so a title must have been
		// drawn before a confirm dialog opens.
		if(m_titleTextMesh == null)
		{
			// タイトル
			m_titleTextMesh = new NATextMesh();
			m_titleTextMesh.Anchor((int)NATextMesh.AnchorType.LEFT_DOWN);
			m_titleTextMesh.SetPositionToNAMesh(m_layout.GetMesh(2),NATextMesh.AnchorType.LEFT_MID, true);
			m_titleTextMesh.FontSize(15);
		}
		m_titleTextMesh.Draw(title);
	}

	private string getSaleTypeButtonText (int saleType)
	{
		string returnStr = string.Empty;
		// The price comes from a fixed list position for each type: 2 and 5 read entry 0, 3 and 6
		// read entry 1, and 4 reads entry 2. Types 0 and 1 show fixed text, and unknown types give
		// an empty string.
		switch(saleType){
		case 0:
			returnStr = "1日1回無料";
			break;
		case 1:
			returnStr = "無料券1枚";
			break;
		case 2:
			returnStr = string.Format("{0}Ｇ", m_gachaInfo.list[0].price.ToString());
			break;
		case 3:
			returnStr = string.Format("{0}Ｇ",
				m_gachaInfo.list[1].price.ToString());
			break;
		case 4:
			returnStr = string.Format("{0}Ｇ",
				m_gachaInfo.list[2].price.ToString());
			break;
		case 5:
			returnStr = string.Format("{0}ポイント", m_gachaInfo.list[0].price.ToString());
			break;
		case 6:
			returnStr = string.Format("{0}ポイント", m_gachaInfo.list[1].price.ToString());
			break;
		}
		return returnStr;
	}

	private string getSaleTypeDialogText (int saleType)
	{
		string returnStr = string.Empty;
		string nokori = string.Empty;
		// Builds the confirm text from the current title plus a newline, with the price and the
		// draw count cnt taken from the same fixed list positions as the button text. An unknown
		// type returns an empty string.
		switch (saleType)
		{
		case 0:
			returnStr = string.Format("無料で\n{0}を1回購入します", m_titleTextMesh.text + System.Environment.NewLine);
			break;
		case 1:
			returnStr = string.Format("ボイコレ無料券を1枚消費して\n{0}を1回購入します", m_titleTextMesh.text + System.Environment.NewLine);
			break;
		case 2:
			nokori = m_gachaInfo.list[0].cnt.ToString();
			returnStr = string.Format("{0}Gを消費して\n{1}を{2}回購入します",
				m_gachaInfo.list[0].price.ToString(),
				m_titleTextMesh.text + System.Environment.NewLine, nokori);
			break;
		case 3:
			nokori = m_gachaInfo.list[1].cnt.ToString();
			returnStr = string.Format("{0}Gを消費して\n{1}を{2}回購入します",
				m_gachaInfo.list[1].price.ToString(),
				m_titleTextMesh.text + System.Environment.NewLine, nokori);
			break;
		case 4:
			nokori = m_gachaInfo.list[2].cnt.ToString();
			returnStr = string.Format("{0}Gを消費して\n{1}を{2}回購入します",
				m_gachaInfo.list[2].price.ToString(),
				m_titleTextMesh.text + System.Environment.NewLine, nokori);
			break;
		case 5:
			nokori = m_gachaInfo.list[0].cnt.ToString();
			returnStr = string.Format("{0}ポイント消費して\n{1}を{2}回購入します",
				m_gachaInfo.list[0].price.ToString(),
				m_titleTextMesh.text + System.Environment.NewLine, nokori); 
			break;
		case 6:
			nokori = m_gachaInfo.list[1].cnt.ToString();
			returnStr = string.Format("{0}ポイント消費して\n{1}を{2}回購入します",
				m_gachaInfo.list[1].price.ToString(),
				m_titleTextMesh.text + System.Environment.NewLine, nokori); 
			break;
		}
		return returnStr;
	}
}
}
