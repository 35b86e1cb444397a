/// <summary>
/// Item price record; ItemSalestate names values 0 and 1 for comparing the int salestate.
/// </summary>
public class ItemInfo
{
    public enum ItemSalestate
    {
        Normal=0,
        Sale=1,
    }
	public int itemtype;			// アイテム種別
	public int selltype;			// 売り方
    public int sellcnt;			// 売る数
    public int price;				// 価格
    public int salestate;		// アイテムの状態（通常or特別価格）
}
