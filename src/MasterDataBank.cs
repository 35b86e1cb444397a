using System;
using System.Collections.Generic;


/// <summary>
/// キャラクター情報
/// </summary>
public class CharacterMst
{
	/// <summary>
	/// キャラID
	/// </summary>
	public int id;
	
	/// <summary>
	/// キャラ名
	/// </summary>
	public string name;
	
	/// <summary>
	/// キャラ画像
	/// </summary>
	public string collectionimg;
}

/// <summary>
/// バナー情報
/// </summary>
public class BannerMst
{
	/// <summary>
	/// バナーNO
	/// </summary>
	public int no;
	
	/// <summary>
	/// 表示位置
	/// </summary>
	public int position;
	
	/// <summary>
	/// バナーID
	/// </summary>
	public string id;
	
	/// <summary>
	/// 画像パス
	/// </summary>
	public string imagepass;
	
	/// <summary>
	/// 遷移先NO
	/// </summary>
	public int transitionno;
	
	/// <summary>
	/// 追加パラメータ
	/// </summary>
	public string extraprm;
}


/// <summary>
/// キャンペーン.
/// </summary>
public class CampaignMst
{
	/// <summary>
	/// Caption is the only campaign field held here.
	/// </summary>
	public string caption;
}


/// <summary>
/// A record holding a single integer id and nothing else.
/// </summary>
public class ClearInfo
{
	public int id;
}


/// <summary>
/// フィルムリスト情報
/// </summary>
public class FilmList
{
	/// <summary>
	/// フィルムID
	/// </summary>
	public string id;
	
	/// <summary>
	/// フィルムタイトル
	/// </summary>
	public string name;
	
	/// <summary>
	/// 解禁条件
	/// </summary>
	public string condition;
	
	/// <summary>
	/// キャプション
	/// </summary>
	public string caption;
	
	/// <summary>
	/// 画像
	/// </summary>
	public string image;
	
	/// <summary>
	/// バージョン
	/// </summary>
	public string ver;
}


/// <summary>
/// フィルム情報
/// </summary>
public class FilmMst
{
	/// <summary>
	/// キャラID
	/// </summary>
	public int characterid;
	
	/// <summary>
	/// シーン情報リスト
	/// </summary>
	public List<FilmList> list;
	
}


/// <summary>
/// フィルム情報
/// </summary>
public class FilmInfo
{
	/// <summary>
	/// フィルムID
	/// </summary>
	public string id;
}

/// <summary>
/// CDリスト情報
/// </summary>
public class CDList
{
	/// <summary>
	/// CD ID
	/// </summary>
	public string id;
	
	/// <summary>
	/// CDタイトル
	/// </summary>
	public string name;
	
	/// <summary>
	/// 解禁条件
	/// </summary>
	public string condition;
	
	/// <summary>
	/// キャプション
	/// </summary>
	public string caption;
	
	/// <summary>
	/// 画像
	/// </summary>
	public string image;
	
	/// <summary>
	/// バージョン
	/// </summary>
	public string ver;
}


/// <summary>
/// CD情報
/// </summary>
public class CDMst
{
	/// <summary>
	/// キャラID
	/// </summary>
	public int characterid;
	
	/// <summary>
	/// CD情報リスト
	/// </summary>
	public List<CDList> list;
}


/// <summary>
/// CD情報
/// </summary>
public class CDInfo
{
	/// <summary>
	/// CD情報
	/// </summary>
	public string id;
}


/// <summary>
/// イベント情報
/// </summary>
public class EventInfo
{
	/// <summary>
	/// イベント名
	/// </summary>
	public string name;
	
	/// <summary>
	/// 開始日時
	/// </summary>
	public DateTime startdt;
	
	/// <summary>
	/// 終了日時
	/// </summary>
	public DateTime enddt;
	
	/// <summary>
	/// ストーリ選択時ポイント獲得
	/// </summary>
	public int point;
	
	/// <summary>
	/// URL
	/// </summary>
	public string url;
}
