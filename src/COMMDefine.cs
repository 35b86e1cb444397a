//==============================================================================
// ゲーム内共通定義
public static class COMMDefine
{
	//==============================================================================
	// シナリオ種別
	public enum  StoryType : int
	{	
		Prologue		  = 0x00,		// 序章
		MainVolume		  = 0x01,		// 本編
		Epilogue		  = 0x02,		// 終章
		Sequel			  = 0x03,		// 続編
		Extra			  = 0x04,		// 特別編
		/// <summary>
		/// ScriptKind holds "MIN" at both positions 5 and 6, so Mini and Sample yield the same code
		/// when used as an index into it.
		/// </summary>
		Mini			  = 0x05,		// 分納対象
		Sample			  = 0x06,		// サンプル
		/// <summary>
		/// Num equals the count of kinds above it (7) and serves as a bound, not a story kind. Its
		/// value is written out, so it must be raised by hand when a kind is added.
		/// </summary>
		Num				  = 0x07
	};

	//==============================================================================
	// ストーリー表示タイプ
	public enum StorySaleType
	{
		Free			  = 0x00,		// 無料
		VoiceOn			  = 0x01,		// 音声あり
		VoiceOff		  = 0x02,		// 音声なし
		Update			  = 0x03
	};

	//==============================================================================
	// ストーリー購入種別
	public enum StoryPurchase
	{											   
		None			  = 0x00,		// なし
		TicketOn		  = 0x01,		// 1枚あり
		/// <summary>
		/// These values differ from the same-named members of StorySaleType: VoiceOn is 3 here but
		/// 1 there. The two enums cannot be converted through their numbers.
		/// </summary>
		VoiceOff		  = 0x02,		// 1枚消費	音声選択なし
		VoiceOn			  = 0x03		// 1枚消費  音声選択あり
	};

	//==============================================================================
	// バナー種別
	public enum BannerType
	{
		Menu		= 0x00,		// メニュー
		Info01		= 0x01,		// お知らせ01
		Info02		= 0x02,		// お知らせ02
		Gacha01		= 0x03,		// 抽選会01
		Gacha02		= 0x04,		// 抽選会02
		Gacha03		= 0x05,		// 抽選会03
		Gacha04		= 0x06,		// 抽選会04
		/// <summary>
		/// Values stay contiguous after Gacha04 (6), so Gacha11 is 7 and Gacha17 is 13; the digits
		/// in a name are not its value.
		/// </summary>
		Gacha11		= 0x07,		// 抽選会11
		Gacha12		= 0x08,		// 抽選会12
		Gacha13		= 0x09,		// 抽選会13
		Gacha14		= 0x0A,		// 抽選会14
		Gacha15		= 0x0B,		// 抽選会15
		Gacha16		= 0x0C,		// 抽選会16
		Gacha17		= 0x0D,		// 抽選会17
	}

	//==============================================================================
	// ガシャ販売種別
	public enum GachaSaleType
	{
		Free = 0,       // ガチャ用無料チケット
		Ticket,         // ガチャ用有料チケット
		OneTime,        // ガチャ1回
		TenTime,        // ガチャ10回
		ThirtyFiveTime, // ガチャ35回
		PointOneTime,   // ガチャ1回 コイン
		PointTenTime,   // ガチャ10回 コイン
		/// <summary>
		/// Dummy07 to Dummy10 only occupy the values 7 to 10, which places Mini200 at 11. Removing
		/// or reordering them renumbers every member after them.
		/// </summary>
		Dummy07,
		Dummy08,
		Dummy09,
		Dummy10,
		Mini200,
		Mini500,
		/// <summary>
		/// Mini4000 (13) comes before Mini1000 (14), so these values do not follow the amounts in
		/// the names.
		/// </summary>
		Mini4000,
		Mini1000,
		Num,
	};

	//==============================================================================
	// アイテムID
	public enum ItemIDType
	{
		Ticket = 0,		// チケット
		Point,			// ポイント
		Num
	};

	//==============================================================================
	// アイテム種別
	public enum ItemType
	{
		Story=0,		// ストーリー
		Still,
		Miteru,
		AnimeFilm,		// アニメーション素材
		Voice,			// ボイス
		CD,				// CD
		Movie,			// 動画
		/// <summary>
		/// Pinned to 7, which matches counting from Story = 0. Inserting a member before it makes
		/// that member or Movie equal 7 as well, and C# accepts the duplicate silently.
		/// </summary>
		UserPoint = 0x07,
		TryalTicket = 0x08, // 体験チケット

		/// <summary>
		/// Written out as 9 rather than counted, so it must be raised by hand when a member is
		/// appended.
		/// </summary>
		Num = 0x09
	};

	//==============================================================================
	public enum SetViewType
	{
		MenuTop  = 0,
		Dialog,
		Information,
		Gatya,
		Num
	};

	public const int STORY_PRL = 0;
	public const int STORY_HON1 = 1;
	public const int STORY_HON2 = 2;

	// ユーザーデータ作成「入力」文字列を生成するための、秘密鍵
	// この秘密鍵はPM担当のみで保持する制約とする
	public const string SECRET_KEY = "YOUR_SECRET_KEY";

	// ダイアログ表示
	public const float DIALOG_TITLE_SIZE = 15.0f;

	// ログイン時の告知初期表示の文字サイズ
	public const float LOGIN_MAIN_SIZE = 13.0f;

	// ログイン時の告知初期表示の文字サイズ
	public const float LOGIN_SUB_SIZE = 10.0f;

	// 報酬画面表示
	public const float REWARD_MAIN_SIZE = 13.0f;
	public const float REWARD_SUB_SIZE = 13.0f;

	public const float INFO_DETAIL_SIZE = 13.0f;

	//購入種別
	public const float BUY_SILVER			 = 12.0f;
	
	//シーンタイトル種別
	public const float SCENE_TITLE = 18.0f;

	//ネーム適用画面フォントサイズ
	public const float NAME_SETTING = 14.0f;	//名前の大きさ
	public const float UID_SETTING = 14.0f;	//ユーザーIDの大きさ

	public const float HOW_UID          = 10.5f;

	public const float STORY_EXP_MAIN      = 9.6f;
	public const float STORY_EXP_SUB = 9.6f;

	public const int STORY_MINI_SAMPLE_NO = 0;
	public const string STORY_MINI_SAMPLE_NAME = "sample";  // 体験版
	/// <summary>
	/// The sample story ID is stored as text, so it compares against string IDs, not numbers.
	/// </summary>
	public const string STORY_MINI_SAMPLE_STORYID = "9";

	public const int EVENT01_MISSIONNO_MIN = 6000;
	public const int EVENT01_MISSIONNO_MAX = 6999;

	public static string[] ScriptChara = {
		"GRP",
		"YMT",
		"NRKZAO",
		"YUFKNG",
		"STK",
		"HAR",
		"SKG"
	};
	
	/// <summary>
	/// Entries line up with ScriptChara by position, each starting with that code in lowercase. For
	/// example, string.Format(ScriptSelection[1], "a", "b", "c") gives "ymthon_a_b_c_c001".
	/// </summary>
	public static string[] ScriptSelection = {
		"grpprl_{0}_{1}_{2}_c001",
		"ymthon_{0}_{1}_{2}_c001",
		"nrkzaohon_{0}_{1}_{2}_c001",
		"yufknghon_{0}_{1}_{2}_c001",
		"stkhon_{0}_{1}_{2}_c001",
		"harhon_{0}_{1}_{2}_c001",
		"skghon_{0}_{1}_{2}_c001"
	};

	/// <summary>
	/// The banner codes begin at index 7, so BANn sits at index n + 7 (BAN05 is at 12); there are
	/// 38 entries.
	/// </summary>
	public static string[] ScriptKind = {
		"PRL",
		"HON",
		"EPL",
		"DUMMY1",
		"DUMMY2",
		"MIN",
		"MIN",
		"BAN00",
		"BAN01",
		"BAN02",
		"BAN03",
		"BAN04",
		"BAN05",
		"BAN06",
		"BAN07",
		"BAN08",
		"BAN09",
		"BAN10",
		"BAN11",
		"BAN12",
		"BAN13",
		"BAN14",
		"BAN15",
		"BAN16",
		"BAN17",
		"BAN18",
		"BAN19",
		"BAN20",
		"BAN21",
		"BAN22",
		"BAN23",
		"BAN24",
		"BAN25",
		"BAN26",
		"BAN27",
		"BAN28",
		"BAN29",
		"BAN30"
	};
		
	/// <summary>
	/// Only indexes 0 to 3 exist: 0 and 2 are empty, while 1 and 3 hold "01" and "02".
	/// </summary>
	public static string[] ScriptVoiceFolder = {
		string.Empty,
		"01",
		string.Empty,
		"02"		
	};

	public static string[] ScriptType = {
		"A",
		"B",
		"C",
		"D",
		"E"
	};
	
	/// <summary>
	/// Each row is a {first, last} pair: row 1 covers 1 to 5, and row 2 continues at 6 and ends at
	/// 11, the value of ScriptSeqCnt. readonly fixes only which array is referenced, so the numbers
	/// inside stay writable.
	/// </summary>
	public static readonly int[][] StoryStartEndNo = {
		new int[] { 1, 3 },
		new int[] { 1, 5 },
		new int[] { 6, 11 }
	};

	// 特殊演出（ルート別）のある話数：後編の最終話（StoryStartEndNo[2][1]）
	public const int ScriptSeqCnt = 11;

	// テクスチャーのリスト
	public static readonly string[] TEX_PATH_LIST = {
		"Texture/common/texture_common_01",
		"Texture/unique/texture_unique_01",
		"Texture/unique/texture_unique_02",
		"Texture/unique/texture_unique_03",
		"Texture/unique/texture_unique_04",
		"Texture/menu/bg_menu",
		"Texture/banner/banner_menu",
		"Texture/dialog/texture_login_item"
	};
	
	// バナー群
	public static readonly string[] BANNER_LIST = {
		"menu",
		"info01",
		"info02",
		"gacha01",
		"gacha02",
		"gacha03",
		"gacha04",
		"gacha05",
		"gacha06",
		"gacha07"
	};
	
	// ガチャ価格リスト
	public static readonly int[] PRICE_LIST =
	{
		200,
		500,
		1000,
		1700,
		5400,
	};	
};
