/// <summary>
/// Holds an id plus data, title, caption and url strings.
/// </summary>
public class InfomationMst
{
    public int id;
    public string data;
    public string title;
    public string caption;
    public string url;
}
