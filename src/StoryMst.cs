/*
 * StoryMst groups StoryList records by string key under one story type; each record holds ordering
 * numbers, texts, images, a script file name and ver.
 */
using System.Collections.Generic;

public class StoryList
{
    public string id;
    public int label;
    public int chaptercnt;
    public int partcnt;
    public int seq;
    public string title;
    public string text;
    public string caption;
    public string icon;
    public string image;
    public int newflg;					// 新規フラグ
    public string scriptfile;
    public string ver;
}

public class StoryMst
{
	public int storytype;				// ストーリーの種類（100 : 絆  101 : 通常ストーリー 102 : プレミアムストーリー
	public Dictionary<string, StoryList> storyList;  // ストーリーリスト
}
