/*
 * VoiceInfo holds an id; VoiceMst groups VoiceList records under one character id.
 */
using System.Collections.Generic;

public class VoiceInfo
{
    public string id;
}

public class VoiceList
{
    public string id;
    public string name;
    public string condition;
    public string caption;
    public string image;
    public string ver;
}

public class VoiceMst
{
	public int characterid;
	public List<VoiceList> list;	// ボイスリスト
}
