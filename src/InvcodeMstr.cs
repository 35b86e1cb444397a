/// <summary>
/// Pairs an integer display flag with a message string.
/// </summary>
public class InvcodeMstr
{
    public int dispflg;
    public string msg;
}
