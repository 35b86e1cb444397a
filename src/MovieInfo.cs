/// <summary>
/// MovieInfo holds only an id; MovieMst holds the full record.
/// </summary>
public class MovieInfo
{
    public string id;
}

public class MovieMst
{
	public string id;
    public string name;
	public int characterid;
    public string condition;
    public string caption;
    public string image;
}
