/// <summary>
/// Pairs an integer flag with a message string.
/// </summary>
public class ProdsellctrlMst
{
    public int flg;
    public string msg;
}
