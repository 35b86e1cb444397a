using System.Collections.Generic;
using Procurios.Public;

/// <summary>
/// Plain data holder with public fields; nothing in this file fills it.
/// </summary>
public class GachaItem
{
    public int itemtype;
    public int characterid;
    public string itemid;
    public string img;
    public string caption;
    public bool repeat;
}

public class GachaMoney
{
    public int silver;
    public int ticket;
    public int point;
}

/// <summary>
/// One pricing option of a gacha. price may differ from listprice, and onsale marks the sale state.
/// </summary>
public class GachaList
{
    public int saletype;						// 価格ステータス 0:通常 1:レアガチャ 2:プレミアムガチャ 3:ドキドキレア保証ガチャ 4:打ち上げガチャ
    public int cnt;								// ガチャを引く回数
    public int listprice;						// 定価
    public int price;							// 販売価格
    public string label;						// ガチャ解説文
    /// <summary>
    /// The byte flags hold 0 or 1 as described in the field comments.
    /// </summary>
    public byte enabled;						// 実行可能 0:実行不可 1:実行可能
    public byte onsale;							// セールフラグ:0 非セール 1:セール
}

public class Collectlist
{
    public string title;                        // コレクションタイトル
    public string storyid;                      // 開放条件のストーリーID
    public int label;                           // 種別 0:絆 1:プレミアム 2:レア 3:期間限定レア 4:打ち上げ
    public int color;                           // 好感度ゲージの色 0:橙 1:赤
    public int possst;                          // 獲得状況 0:未所持
}

/// <summary>
/// Status of one gacha. list holds its pricing options and collectlist its collectable entries.
/// </summary>
public class GachaInfo
{
    public string id;							// ガチャID
    public int posscnt;                         // レアガチャ排出済確認
	public List<GachaList> list;		// ガチャリスト
    public List<Collectlist> collectlist;			// コレクションリスト
}

public class GachaItemList
{
	public int itemType;						// 種類 0:ステラ 1:キャラ画像 2:ムービー&ストーリー
	public string itemID;						// アイテムID
	public string itemImage;					// トゲトゲ画像
	public string caption;						// キャプチャ表示用
}

/// <summary>
/// startdt and enddt are longs, the same type GetEventStatusInterface parses its start and end
/// times into.
/// </summary>
public class GachaMst
{
	public string gachaid;						// ガチャID
	public int seq;								// ガチャ 昇順
	public string name;							// ガチャ名
	public string caption;                       // ガチャキャプション
	public int allcnt;							// ガチャ総数
	public int point;							// ガチャがひける絆ポイント
	public string icon;							// ガチャアイコン
	public string imagepass;					// ガチャラインナップ画像
	public long startdt;						// ガチャ 開始時間
	public long enddt;							// ガチャ 終了時間
	public int newflg;							// 新規フラグ
	public List<GachaItemList> itemlist;			// ガチャアイテムリスト
}
