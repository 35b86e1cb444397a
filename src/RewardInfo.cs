/// <summary>
/// Groups a reward's item (type, id, count) with user ticket and point totals and a cache flag.
/// </summary>
public class RewardItem
{
	public int itemtype;		// アイテム種別
	public string itemid;		// アイテムID
    public int cnt;			// アイテム数
}

public class RewardUser
{
	public int ticket;			// チケットの所持数
	public int point;			// 絆ポイントの所持数
}

public class RewardInfo
{
    public enum Type
    {
        Mission,
        Login,
    }

	public RewardItem item;
	public RewardUser user;
    public bool update_item_cache;
}
