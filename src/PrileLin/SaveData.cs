namespace PrileLin
{
	using System.Collections.Generic;

	/// <summary>
	/// version.dat: app and file are written with Write(string), the rest with an Int32 length.
	/// </summary>
	public class Version
	{
		public string	app;		//アプリバージョン
		public string	file;		//ファイルバージョン
		public string	uid;		//ユーザーID
		public string	sno;		//シリアル
		public string	address;	//アドレス
		public string	app_url;	//アプリのURL
		public string	db_url;		//DBのURL
	}

	/// <summary>
	/// option.dat: one byte per field.
	/// </summary>
	public class Option
	{
		public byte		bgm;		//BGM音量
		public byte		se;			//SE音量
		public byte		voice;		//ボイス音量
		public bool		vib;		//バイブ
		public byte		msg;		//メッセージ速度
	}

	/// <summary>
	/// Open flags of the menu files. The loaders create each dictionary.
	/// </summary>
	public class Menu
	{
		public Dictionary<int, bool>			menu;			//全体
		public Dictionary<int, bool>			mainStory;		//メイン
		public Dictionary<int, bool>			epilogue;		//エピローグ
		public Dictionary<int, bool>			sequel;			//続編
		public Dictionary<int, bool>			extra;			//エクストラ
		public Dictionary<int, bool>			top;			//TOP
		public Dictionary<int, Collection>		collection;		//コレクション(キャラ毎)
		public Dictionary<int, CollectionTab>	collectionTab;	//コレクションタブ(キャラ毎)
		public Dictionary<int, bool>			shop;			//SHOP
		public Dictionary<int, bool>			gacha;			//ガチャ結果
		public bool								movie;			//ムービー見たフラグ
		public bool								voicegachaHelp;	//ボイスガチャヘルプ
		public bool								minigachaHelp;	//ミニゲーム説明
	}

	/// <summary>
	/// One character's collection. CollectionLoad adds to these without creating them.
	/// </summary>
	public class Collection
	{
		public Dictionary<int, bool>	still = new Dictionary<int, bool>();	//静止画
		public Dictionary<int, bool>	film  = new Dictionary<int, bool>();	//アニメ＆ムービー
		public Dictionary<int, bool>	voice = new Dictionary<int, bool>();	//ボイス
		public Dictionary<int, bool>	sp    = new Dictionary<int, bool>();	//SP
	}

	/// <summary>
	/// One character's collection tabs. CollectionTabLoad adds to tab without creating it.
	/// </summary>
	public class CollectionTab
	{
		public Dictionary<int, bool>	tab = new Dictionary<int, bool>();		//タブ
	}

	/// <summary>
	/// script/&lt;id&gt;.dat: play position, choices and log.
	/// </summary>
	public class ScriptSave
	{
		public ScriptPlayData	scriptData;		//再生データ
		public Select			param;			//選択肢
		public List<string>		log;			//履歴
	}

	/// <summary>
	/// Play position of a script. Byte fields are written as single bytes, int fields as Int32.
	/// </summary>
	public class ScriptPlayData
	{
		public byte			Heroine;		//主人公情報
		public byte			Kind;			//種類
		public byte			No;				//一番
		public byte			Part;			//部
		public byte			Branch;			//支部
		public byte			NextNo;			//次回一番
		public byte			NextPart;		//次回部
		public byte			NextBranch;		//次回支部
		public byte			flg;			//表示フラグ
		public string		label;			//ラベル
		public byte			no;
		public byte			type;
		public int			id;
		public int			cnt;
		public int			line;
		public int			state;
		public bool			finish;			//終了フラグ
		public bool			voiceType;		//ボイス有り
		public bool			ticketType;		//チケットで読む(保存しない)
		public bool			fromMemories;	//メモリーから(保存しない)
		public List<string>	tagData;		//タグ情報
		public string		scriptFile;		//スクリプトファイル(保存しない)
	}

	/// <summary>
	/// Choices made in a script: choice tag to answer.
	/// </summary>
	public class Select
	{
		public Dictionary<string, int>	sel;
	}
}
