/*
 * StillInfo holds an id; StillMst groups StillList records under one character id.
 */
using System.Collections.Generic;

public class StillInfo
{
    public string id;
}

public class StillList
{
    public string id;
    public string name;
    public string condition;
    public string caption;
    public string image;
    public string ver;
}

public class StillMst
{
	public int characterid;
	public List<StillList> list;	// スチルリスト
}
