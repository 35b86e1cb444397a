/// <summary>
/// MiteruInfo holds only an id; MiteruMst holds the full record.
/// </summary>
public class MiteruInfo
{
    public string id;
}

public class MiteruMst
{
	public string id;
    public string name;
	public int characterid;
    public string condition;
    public string caption;
    public string image;
}
