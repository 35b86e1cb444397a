/// <summary>
///  ベースのURLファイル
/// </summary>
using UnityEngine;

/// <summary>
/// Holds const strings, which the C# compiler copies into every caller, so a change takes effect
/// only after those callers are rebuilt.
/// </summary>
public static class URLDefine {
	public const string APP_VER = "2015111201";										// バージョン【実際の値はGameState.DL_URLに依存】;
	/// <summary>
	/// main.Start assigns this same literal to GameState.DL_URL, then replaces it with the saved
	/// app_url whenever that is non-empty.
	/// </summary>
	public const string BASE_URL = "http://down.studio.example/sp/game/dl2014111501/";	//  ベースのURL【実際の値はGameState.DL_URLに依存】
	/// <summary>
	/// This value, DB_URL, WEB and BASE_URL each end with a slash, so a relative path can be
	/// appended directly.
	/// </summary>
	public const string BANNER_URL = "http://images.platform.example/spn/games/title/banner/game/";							// バナー情報URL
	public const string DB_URL = "http://db.studio.example/";							// データベースURL

	public const string INQUIRY	= "http://support.platform.example/help/inquiry/index.nhn?gid=YOUR_GAME_ID";					// お問い合わせ
	public const string GACHA_VOICE_HELP = "http://static.platform.example/spn/games/title/gacha/index.html";					// ガチャ ボイスブックについて
	public const string GACHA_MINI_HELP = "http://support.platform.example/help/notice/index.nhn?m=read&bbsid=2460&docid=7580740";					// ガチャ ミニ書について
	public const string WEB ="http://web.studio.example/";
	public const string CREDIT = "http://static.platform.example/spn/games/title/credit/index.html";				// クレジット
	/// <summary>
	/// Unlike its neighbours this is a relative path ending in an empty uid value, so a base
	/// address goes in front and a user id after.
	/// </summary>
	public const string CAMPAIGN = "util/showCodeInput.nhn?uid="; 		// キャンペーン
	public const string INDIVIDUAL = "http://support.platform.example/help/legal/privacy.nhn";				// 個人情報に関する情報
	public const string HOW_TO_PLAY = "http://static.platform.example/spn/games/title/howtoplay/index.html";							// ゲームの遊び方
	public const string SERVICE = "http://static.platform.example/portal/help/terms.html";				// サービス利用規約
	public const string INFO_LOCK = "http://static.platform.example/portal/help/privacy.html";	// 情報閲覧権限
	public const string RANDAM_ITEM = "http://support.platform.example/help/disp/index.nhn?bbsid=2028&docid=7710987";		// ランダムアイテムの遊び方はこちら
	public const string RELEASE = "http://game.platform.example/other/campaign/index.nhn";												// 公式サイト
	public const string MONEY01 = "http://static.platform.example/portal/help/legal.html";												// キャンペーン
	public const string MONEY02 = "http://support.platform.example/help/disp/index.nhn?bbsid=2028&docid=7710975";												// キャンペーン
	public const string BACKLOG ="http://support.platform.example/help/disp/index.nhn?bbsid=2460&docid=7780462";
	public const string HELP = "http://support.platform.example/help/notice/index.nhn?m=read&bbsid=2469&docid=7667279&ftitle=1&fcate=0&fdate=0&fver=1&gver=1.0&hver=2.34.2&gid=YOUR_GAME_ID";
	/// <summary>
	/// It also ends in uid=, so the id is concatenated onto the end; this one uses https.
	/// </summary>
	public const string SPECIAL_EVENT = "https://web.studio.example/campaign/index.nhn?uid=";												// ゲーム特別イベント
	
}
