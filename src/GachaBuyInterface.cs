/*
 * Requests a confirmed gacha purchase and turns the server reply into objects the caller reads
 * back. Command(gachaID, saleType) builds the gachaStart.privilix query into m_command, and
 * Command() hands that string out. ConvertData parses the reply Hashtable into four results: the
 * drawn items, the wallet, the gacha's sale data and the mission ids. ConvertData calls Release
 * first, so each reply replaces the previous one, and any section missing from the new reply
 * leaves its field null. Item, Money, GachaInfo and Missiono return the stored references
 * themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//////////////////////////////////////////
/// ガチャ確定購入.
//////////////////////////////////////////
public class GachaBuyInterface : NADB
{
    //------------------------------------------------------.
    // メンバー.
	//------------------------------------------------------.
    private List<GachaItem> m_item = null;
    /// <summary>
    /// Holds the silver, ticket and point counts from the reply's "user" section, and stays null
    /// until a reply with that section is converted.
    /// </summary>
    private GachaMoney m_money = null; 
	/// <summary>
	/// Keyed by gacha id; this class stores at most one entry, taken from the reply's single
	/// "gacha" table.
	/// </summary>
	private Dictionary<string, GachaInfo> m_gacha = null;
    /// <summary>
    /// Mission ids from the reply's "missionlist", kept in reply order.
    /// </summary>
    private List<int> m_mission = null;
	//------------------------------------------------------.
    /// <summary>
    /// コンストラクタ
    /// </summary>
	//------------------------------------------------------.
	public GachaBuyInterface()
	{
	}
	//------------------------------------------------------.
    /// <summary>
    /// 解放.
    /// </summary>
	//------------------------------------------------------.
    public override void Release()
    {
        // Release is also the first step of ConvertData, so these nulls are what callers see for
        // any section that a new reply lacks.
        if (m_item != null)
        {
            m_item.Clear();
            m_item = null;
        }

		if(m_money != null)
		{
			m_money = null;
		}
		
		if (m_gacha != null)
    	{
    		// info.list needs no null check here because ConvertData adds an entry only after
    		// building its sale type list; collectlist may still be null.
    		foreach (GachaInfo info in m_gacha.Values)
			{
				info.list.Clear();
				info.list = null;
				if (info.collectlist != null){
					info.collectlist.Clear();
					info.collectlist = null;
				}
			}
			m_gacha.Clear();
			m_gacha = null;
		}
		
		if (m_mission != null)
		{
			m_mission.Clear();
			m_mission = null;
		}
		
        NADebug.Log("GachaBuyInterface_Release");
    }
	//------------------------------------------------------.
    /// <summary>
    /// ガチャ確定購入.
    /// gachaid					:gachaしゅるい
    /// selltype				:まるくじかどうか
    /// </summary>
	//------------------------------------------------------.
	public void Command(string gachaID, int saleType)
	{	
		string para;
		para = "uid=" + DataBase.Inst().Login().UID()
			+ "&ticket=" + NAHsp.GetTicket()
			+ "&appver=" + PrileLin.NAFileSave.Inst().Version().app 
			+ "&dataver=" + PrileLin.NAFileSave.Inst().Version().file
			+ "&os=" + DBGDefine.OS + "&s=" + DBGDefine.CODING
			+ "&gachaid=" + gachaID
			+ "&selltype=" + saleType;
		
		//xml名
		m_command = "gachaStart.privilix?" + para;
        m_appUrl = string.Empty;
        m_gameUrl = string.Empty;
        m_fileUrl = string.Empty;
	}
	//------------------------------------------------------.
    /// <summary>
    /// コマンド.
    /// </summary>
	//------------------------------------------------------.
	public override string Command()
	{
		return m_command;
	}
	//------------------------------------------------------.
    /// <summary>
    /// 応答データ変換.
    /// </summary>
	//------------------------------------------------------.
    public override void ConvertData(Hashtable table)
    {
		// Dropping the previous reply first keeps items and money from an earlier purchase out of
		// this result.
		Release();
		
        //親
        base.ConvertData(table);

        // Each itemlist entry adds either one or three GachaItems. Example: with two entries where
        // only the first has a "repeat" table, the list gets four items in this order: that
        // table's card, the congratulation entry, the first entry itself, then the second entry.
        ArrayList artable = table[ "itemlist" ] as ArrayList; 
        if (artable != null) {
	        m_item  = new List<GachaItem>();
	        foreach (Hashtable hstable in artable) {
				//itemlistの中にrepeatがあるかどうか
    			Hashtable repeatTable = hstable[ "repeat" ] as Hashtable;
    			if (repeatTable != null)
    			{
    				//まず当たったカードの情報
    				GachaItem gachaCard = new GachaItem();
					// The repeat card takes its character id straight from the reply, whatever its
					// type, unlike the per-entry card below.
					gachaCard.itemtype = Convert.ToInt32(repeatTable[ "itemtype" ]);
					gachaCard.characterid = Convert.ToInt32(repeatTable[ "characterid" ]);
					gachaCard.itemid = repeatTable[ "itemid" ].ToString();
					gachaCard.img = repeatTable[ "itemimg" ].ToString();
					gachaCard.caption = repeatTable[ "caption" ].ToString();
					gachaCard.repeat = true;
					m_item.Add(gachaCard);
					//カードが当たったら「おめでとう」と言う
    				GachaItem effectItem = new GachaItem();
					effectItem.itemtype = 0; 	//0だったら「おめでとう」の絵
					effectItem.characterid = 0; 
					effectItem.itemid = string.Empty;
					// The congratulation entry borrows the won card's image; with itemtype 0 and
					// an empty id and caption, it carries no item of its own.
					effectItem.img = repeatTable[ "itemimg" ].ToString();
					effectItem.caption = string.Empty;
					effectItem.repeat = true;
					m_item.Add(effectItem);
    			}
    			
    			//繰り返し当たった場合
    			GachaItem repeatCardInfo = new GachaItem();
				repeatCardInfo.itemtype = Convert.ToInt32(hstable[ "itemtype" ]);
				repeatCardInfo.characterid = 0;
				// characterid stays 0 for every type other than AnimeFilm, even when the reply
				// sends one.
				if (repeatCardInfo.itemtype == (int)COMMDefine.ItemType.AnimeFilm) {
					repeatCardInfo.characterid = Convert.ToInt32(hstable[ "characterid" ]);
				}
				repeatCardInfo.itemid = hstable[ "itemid" ].ToString();
				repeatCardInfo.img = hstable[ "itemimg" ].ToString();
				repeatCardInfo.caption = hstable[ "caption" ].ToString();
				// repeat false marks the entry built from the itemlist row itself; both entries
				// made from a "repeat" table carry true.
				repeatCardInfo.repeat = false;
				m_item.Add(repeatCardInfo);
	        }
	    }
        // Convert.ToInt32 turns a missing key (null) into 0, so absent wallet fields read as 0
        // rather than failing.
        Hashtable us = table[ "user" ] as Hashtable;
        if (us != null) {
        	m_money = new GachaMoney();
        	m_money.silver = Convert.ToInt32(us[ "silver" ]);
        	m_money.ticket = Convert.ToInt32(us[ "ticket" ]);
        	m_money.point = Convert.ToInt32(us[ "point" ]);
        }
		
		//ガシャ情報.
        Hashtable gachatable = table [ "gacha" ] as Hashtable;
        if (gachatable != null) {

        	// The dictionary is created before the sale list is checked, so a reply with "gacha"
        	// but no "selltypelist" leaves an empty dictionary rather than null.
        	m_gacha = new Dictionary<string, GachaInfo>();
			GachaInfo gachaInfo = new GachaInfo();
			gachaInfo.id           = gachatable [ "gachaid" ].ToString();
			gachaInfo.posscnt      = Convert.ToInt32(gachatable [ "posscnt" ].ToString());

			//ガシャリスト
            ArrayList gacharest = gachatable [ "selltypelist" ] as ArrayList; 
                                        
            // collectlist is read here but stored only inside the sale list branch, so it is
            // ignored when selltypelist is absent.
            ArrayList collectlistarray = gachatable [ "collectlist" ] as ArrayList; 
            
            if (gacharest != null) {
				gachaInfo.list      = new List<GachaList>();
				foreach (Hashtable gachalist in gacharest) 
				{
					GachaList glist = new GachaList();
					// The empty-string checks keep Convert from throwing FormatException on blank
					// values; a blank field keeps the GachaList default.
					if (!string.IsNullOrEmpty(gachalist [ "selltype" ].ToString())){
						glist.saletype = Convert.ToInt32(gachalist[ "selltype" ]);
					}
					if (!string.IsNullOrEmpty(gachalist[ "cnt" ].ToString())){
						glist.cnt = Convert.ToInt32(gachalist[ "cnt" ]);
					}
					if (!string.IsNullOrEmpty(gachalist[ "listprice" ].ToString())){
						glist.listprice = Convert.ToInt32(gachalist[ "listprice" ]);
					}
					if (!string.IsNullOrEmpty(gachalist[ "price" ].ToString())){
						glist.price = Convert.ToInt32(gachalist[ "price" ]);
					}
					// label is copied whenever the key is present, even as an empty string, since
					// text needs no conversion.
					if (gachalist[ "label" ] != null) {
						glist.label = gachalist[ "label" ].ToString();
					}
					if (!string.IsNullOrEmpty(gachalist[ "enabled" ].ToString())){
						// Convert.ToByte throws OverflowException for values outside 0 to 255, and
						// that applies to both enabled and onsale.
						glist.enabled = Convert.ToByte(gachalist[ "enabled" ]);
					}
					if (!string.IsNullOrEmpty(gachalist[ "onsale" ].ToString())){
						glist.onsale = Convert.ToByte(gachalist[ "onsale" ]);
					}
					gachaInfo.list.Add(glist);
				}

			
				//コレクションリスト
                if (collectlistarray != null) {
					gachaInfo.collectlist      = new List<Collectlist>();
					foreach (Hashtable collect in collectlistarray) 
					{
						Collectlist clist = new Collectlist();
						if (!string.IsNullOrEmpty(collect[ "title" ].ToString())){
							clist.title = collect[ "title" ].ToString();
						}
						if (!string.IsNullOrEmpty(collect[ "storyid" ].ToString())){
							clist.storyid = collect[ "storyid" ].ToString();
						}
						if (!string.IsNullOrEmpty(collect[ "label" ].ToString())){
							clist.label = Convert.ToInt32(collect[ "label" ]);
						}
						if (!string.IsNullOrEmpty(collect[ "color" ].ToString())){
							clist.color = Convert.ToInt32(collect[ "color" ]);
						}
						if (!string.IsNullOrEmpty(collect[ "possst" ].ToString())){
							clist.possst = Convert.ToInt32(collect[ "possst" ]);
						}
						gachaInfo.collectlist.Add(clist);
					}
				}
				// Add would throw on a repeated id, but this dictionary is new and receives only
				// this one entry.
				m_gacha.Add(gachaInfo.id, gachaInfo);
            }

        }

        //ミッションリスト
        ArrayList missionlist = table[ "missionlist" ] as ArrayList; 
        if (missionlist != null) {
        	m_mission = new List<int>();
	        foreach (Hashtable mission in missionlist) 
            {
				// An entry without "missionid" becomes 0 through Convert.ToInt32 and is still
				// added.
				int missionID = Convert.ToInt32(mission[ "missionid" ]);
				m_mission.Add(missionID);
			}
	    }
    }
	//------------------------------------------------------.
    /// <summary>
    /// 取得したアイテム情報を渡す.
    /// </summary>
	//------------------------------------------------------.
	public List<GachaItem> Item()
    {
        // Returns null until a reply with "itemlist" has been converted, and again after Release.
        return this.m_item;
    }
	//------------------------------------------------------.
    /// <summary>
    /// 財布
    /// </summary>
	//------------------------------------------------------.
	public GachaMoney Money()
    {
        return this.m_money;
    }
	//------------------------------------------------------.
    /// <summary>
    /// ガチャ情報を返す.
    /// </summary>
	//------------------------------------------------------.
	public Dictionary<string, GachaInfo> GachaInfo()
    {
        return this.m_gacha;
    }
	//------------------------------------------------------.
    /// <summary>
    /// ミッションを返す.
    /// </summary>
	//------------------------------------------------------.
	public List<int> Missiono()
    {
        // Returns the mission list as stored, or null when the latest reply carried no
        // missionlist.
        return this.m_mission;
    }

}
