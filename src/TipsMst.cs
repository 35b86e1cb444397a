/// <summary>
/// Plain record: a tips ID and the message to display.
/// </summary>
public class TipsMst
{
	public int tipsid;				// TipsID
	public string caption;			// 表示メッセージ
}
