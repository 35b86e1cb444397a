/*
 * Fetches episode prices and item prices through getStoryPrice.privilix. ConvertData first pushes
 * the reply's ticket and trial counts into DataBase's user record. It then builds two
 * dictionaries: StoryInfo keyed by story id from "storylist", and ItemInfo keyed by item type from
 * "itemList". StoryInfo and ItemInfo each either return the whole dictionary or look up one entry,
 * giving null for an unknown key. Since ConvertData calls Release first, a dictionary missing from
 * a reply stays null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//////////////////////////////////////////
/// エピソード情報取得DB.
//////////////////////////////////////////
public class GetStoryInterface : NADB
{
    //------------------------------------------------------.
    // メンバー.
	//------------------------------------------------------.
	private Dictionary<string, StoryInfo> m_story = null;
    /// <summary>
    /// Keyed by itemtype, so each type can appear only once per reply.
    /// </summary>
    private Dictionary<int, ItemInfo> m_item = null;

	//------------------------------------------------------
    /// <summary>
    /// コンストラクタ.
    /// </summary>
	//------------------------------------------------------
	public GetStoryInterface()
	{
	}
	//------------------------------------------------------
    /// <summary>
    /// 解放.
    /// </summary>
	//------------------------------------------------------
    public override void Release()
    {
		if (m_story != null)
    	{
    		foreach (StoryInfo info in m_story.Values)
			{
				// A story may have no sale list; ConvertData can store a story with a null
				// list when "selltypelist" is absent.
				if (info.list != null) {
					info.list.Clear();
				}
				info.list = null;
			}
			m_story.Clear();
			m_story = null;

            // Each log line here is written only when its dictionary existed and was freed.
            NADebug.Log("GetStoryInterface_Release");		
		}

        if (m_item != null)
        {
            m_item.Clear();
            m_item = null;

            NADebug.Log("GetItemInterface_Release");
        }
    }
	//------------------------------------------------------
    /// <summary>
    /// エピソード情報を取得する.
    /// </summary>
	//------------------------------------------------------
	public void Command(int no)
	{	
		string para;
		// Only the shared session fields are sent: uid, ticket, app and data versions, OS and the
		// coding value.
		para = "uid=" + DataBase.Inst().Login().UID()
			+ "&ticket=" + NAHsp.GetTicket()
			+ "&appver=" + PrileLin.NAFileSave.Inst().Version().app 
			+ "&dataver=" + PrileLin.NAFileSave.Inst().Version().file
			+ "&os=" + DBGDefine.OS + "&s=" + DBGDefine.CODING;
		
		m_command = "getStoryPrice.privilix?" + para;
        m_appUrl = string.Empty;
        m_gameUrl = string.Empty;
        m_fileUrl = string.Empty;
	}
	//------------------------------------------------------.
    /// <summary>
    /// コマンド.
    /// </summary>
	//------------------------------------------------------
	public override string Command()
	{
		return m_command;
	}
	//------------------------------------------------------
    /// <summary>
    /// 応答データ変換.
    /// 必ず呼ぶ
    /// </summary>
    //------------------------------------------------------
    public override void ConvertData(Hashtable table)
    {
		Release();
			
		// 親
        base.ConvertData(table);

        Hashtable us = table [ "user" ] as Hashtable;
    	// These writes go to DataBase's shared user record, not to this object.
    	DataBase.Inst().User().User().ticket = Convert.ToInt32(us [ "ticket" ]);
    	DataBase.Inst().User().User().tryalcnt = Convert.ToInt32(us [ "tryalcnt" ]);
		
		//Story情報
        ArrayList storytable = table [ "storylist" ] as ArrayList;
        if (storytable != null) {
        	m_story = new Dictionary<string, StoryInfo>();
            foreach (Hashtable hstable in storytable) {
				StoryInfo info = new StoryInfo();
				// storyid is kept as text and used as the key, and the Add below throws if a story
				// id repeats within one reply.
				info.storyid           = hstable [ "storyid" ].ToString();
				// possessiontype is parsed from its string form, so "1" becomes 1.
				info.possessiontype    = Convert.ToInt32(hstable [ "possessiontype" ].ToString());

                ArrayList rest = hstable [ "selltypelist" ] as ArrayList; 
                if (rest != null) {
					info.list      = new List<SaleTypeList>();
					foreach (Hashtable lct in rest) 
					{
						SaleTypeList list = new SaleTypeList();
						// Blank numeric fields are skipped so that Convert does not throw; they
						// keep their SaleTypeList defaults.
						if (!string.IsNullOrEmpty(lct [ "selltype" ].ToString())){
							list.saletype = Convert.ToInt32(lct [ "selltype" ]);
						}
						if (!string.IsNullOrEmpty(lct [ "listprice" ].ToString())){
							list.listprice = Convert.ToInt32(lct [ "listprice" ]);
						}
						if (!string.IsNullOrEmpty(lct [ "price" ].ToString())){
							list.price = Convert.ToInt32(lct [ "price" ]);
						}
						// label is copied whenever the key is present, even when it is blank.
						if (lct [ "label" ] != null) {
							list.label = lct [ "label" ].ToString();
						}
       					info.list.Add(list);
					}
				}
	            m_story.Add(info.storyid, info);
            }
        }

        ArrayList itemtable = table ["itemList"] as ArrayList;
        if (itemtable != null) {
            m_item = new Dictionary<int, ItemInfo>();
            foreach (Hashtable hstable in itemtable) {
                ItemInfo info = new ItemInfo();
                // Unlike the story loop, this loop has no blank checks, so each of these five
                // fields must hold a number.
                info.itemtype = Convert.ToInt32(hstable["itemtype"].ToString());
                info.selltype = Convert.ToInt32(hstable["selltype"].ToString());
                info.sellcnt  = Convert.ToInt32(hstable["sellcnt"].ToString());
                info.price    = Convert.ToInt32(hstable["price"].ToString());
                info.salestate = Convert.ToInt32(hstable["salestate"].ToString());
                // A second row with the same itemtype makes Add throw ArgumentException.
                m_item.Add(info.itemtype, info);
            }
        }
    }
	//------------------------------------------------------
    /// <summary>
    /// エピソード情報を返す.
    /// </summary>
	//------------------------------------------------------
	public Dictionary<string, StoryInfo> StoryInfo()
    {
        return this.m_story;
    }
    //------------------------------------------------------
    /// <summary>
    /// エピソード情報を返す.
    /// </summary>
    //------------------------------------------------------
    public StoryInfo StoryInfo(string storyID)
    {
        // The ContainsKey check turns an unknown story id into null.
        if (!m_story.ContainsKey(storyID)) {
            return null;
        }
        return this.m_story[storyID];
    }
	//------------------------------------------------------
    /// <summary>
    /// アイテム情報を返す.
    /// </summary>
	//------------------------------------------------------
    public Dictionary<int, ItemInfo> ItemInfo()
    {
        return this.m_item;
    }
    //------------------------------------------------------
    /// <summary>
    /// アイテム情報を返す.
    /// </summary>
    //------------------------------------------------------
    public ItemInfo ItemInfo(int itemtype)
    {
        // The lookup uses the item type, which is the same key used when m_item is filled.
        if (!m_item.ContainsKey(itemtype)) {
            return null;
        }
        return this.m_item[itemtype];
    }
}
