using System.Collections.Generic;

public class SaleTypeList
{
    public int saletype;						// 価格（通常 : 0, ボイスあり : 1, ボイスなし : 2）
    public int listprice;						// 定価
    public int price;							// 販売価格
    public string label;						// 価格表
}


public class StoryInfo
{
    /// <summary>
    /// Happy, Normal and Best are 100 to 102, matching StoryMst.storytype; ALL is 0.
    /// </summary>
    public enum StoryNum
    {
        ALL,
        Happy = 100,			// 絆ストーリー
        Normal,					// 通常ストーリー
        Best,					// プレミアムストーリー
    }

    /// <summary>
    /// Free is 0, VoiceOn 1 and VoiceOff 2, in line with SaleTypeList.saletype.
    /// </summary>
    public enum StorySaleType
    {
        Free,
        VoiceOn,				// ボイスオン
        VoiceOff,				// ボイスオフ
        Upgrading,					// アップグレード
    }

	public string storyid;						// ストーリーID
	public int possessiontype;					// 所持状態（0:未所持 1:売価1 2:売価2）
	public List<SaleTypeList> list;		// 定価・販売価格リスト
}
