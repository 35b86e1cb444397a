/*
 * Loads the price and collection data for every gacha of one type through getGachaPrice.privilix.
 * ConvertData first writes the reply's ticket and trial counts straight into DataBase's user
 * record. It then builds a dictionary of GachaInfo keyed by gacha id, with one entry per
 * "gachalist" row. GachaInfo() returns that dictionary, and GachaInfo(id) looks up one entry.
 * Because ConvertData runs Release first, each reply replaces the last.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//////////////////////////////////////////
/// ガシャ情報取得DB.
//////////////////////////////////////////
public class GetGachaInterface : NADB
{
    //------------------------------------------------------.
    // メンバー.
	//------------------------------------------------------.
	private Dictionary<string, GachaInfo> m_gacha = null;
	//------------------------------------------------------.
    /// <summary>
    /// コンストラクタ.
    /// </summary>
	//------------------------------------------------------.
	public GetGachaInterface()
	{
	}
	//------------------------------------------------------.
    /// <summary>
    /// 解放.
    /// </summary>
	//------------------------------------------------------.
    public override void Release()
    {
		if (m_gacha != null)
    	{
    		// Same cleanup as GachaBuyInterface; an entry may have no list when the reply
    		// omitted its sale type list.
    		foreach (GachaInfo info in m_gacha.Values)
			{
				if (info.list != null){
					info.list.Clear();
					info.list = null;
				}
				if (info.collectlist != null){
					info.collectlist.Clear();
					info.collectlist = null;
				}
			}
			m_gacha.Clear();
			m_gacha = null;
		}
    }
	//------------------------------------------------------.
    /// <summary>
    /// ガチャ情報を取得する.
    /// 
    /// gachatype					:ガチャ種別
    /// </summary>
    //------------------------------------------------------.
	public void Command(int gachatype)
	{	
		string para;
		// gachatype is the only request-specific parameter; the others are the shared session
		// fields.
		para = "uid=" + DataBase.Inst().Login().UID()
			+ "&ticket=" + NAHsp.GetTicket()
			+ "&appver=" + PrileLin.NAFileSave.Inst().Version().app 
			+ "&dataver=" + PrileLin.NAFileSave.Inst().Version().file
			+ "&os=" + DBGDefine.OS + "&s=" + DBGDefine.CODING
			+ "&gachatype=" + gachatype;
		
		m_command = "getGachaPrice.privilix?" + para;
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
	//------------------------------------------------------
    /// <summary>
    /// 応答データ変換.
	/// 必ず呼ぶ.
    /// </summary>
    //------------------------------------------------------
    public override void ConvertData(Hashtable table)
    {
		Release();
			
		//親
        base.ConvertData(table);

        Hashtable us = table [ "user" ] as Hashtable;
    	// These two writes go to shared user data rather than to this object, so other code
    	// reading DataBase sees the new counts as soon as the reply is converted.
    	DataBase.Inst().User().User().ticket = Convert.ToInt32(us [ "ticket" ]);
    	DataBase.Inst().User().User().tryalcnt = Convert.ToInt32(us [ "tryalcnt" ]);
		

		//ガシャ情報.
        ArrayList gachateble = table [ "gachalist" ] as ArrayList;
        // A reply without "gachalist" leaves m_gacha null after the Release above.
        if (gachateble != null) {

        	m_gacha = new Dictionary<string, GachaInfo>();
            foreach (Hashtable gachatable in gachateble) {
				GachaInfo gachaInfo = new GachaInfo();
				gachaInfo.id           = gachatable [ "gachaid" ].ToString();
				// posscnt goes through ToString and then Convert.ToInt32, so a value of "3"
				// becomes 3.
				gachaInfo.posscnt      = Convert.ToInt32(gachatable [ "posscnt" ].ToString());

				//ガシャリスト
                ArrayList gacharest = gachatable [ "selltypelist" ] as ArrayList; 
                // Unlike GachaBuyInterface, a gacha without "selltypelist" is still stored with a
                // null list, which Release then skips.
                if (gacharest != null) {
					gachaInfo.list      = new List<GachaList>();
					foreach (Hashtable gachalist in gacharest) 
					{
						GachaList glist = new GachaList();
						// The empty-string checks stop Convert from throwing FormatException on
						// blank fields, and a blank field keeps its GachaList default.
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
						// label is copied whenever the key is present, even as an empty string.
						if (gachalist[ "label" ] != null) {
							glist.label = gachalist[ "label" ].ToString();
						}
						if (!string.IsNullOrEmpty(gachalist[ "enabled" ].ToString())){
							// enabled and onsale are bytes, so Convert.ToByte throws
							// OverflowException for values above 255 or below 0.
							glist.enabled = Convert.ToByte(gachalist[ "enabled" ]);
						}
						if (!string.IsNullOrEmpty(gachalist[ "onsale" ].ToString())){
							glist.onsale = Convert.ToByte(gachalist[ "onsale" ]);
						}
						gachaInfo.list.Add(glist);
					}
                }
                
                // Here the collection list is read whatever the sale list holds, so a gacha can
                // have a collectlist but no list.
                ArrayList collectlistarray = gachatable [ "collectlist" ] as ArrayList;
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
				// Add throws ArgumentException if two rows in one reply share a gachaid.
				m_gacha.Add(gachaInfo.id, gachaInfo);
            }
        }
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
    /// ガチャ情報を返す.
    /// </summary>
    //------------------------------------------------------.
    public GachaInfo GachaInfo(string gachaID)
    {
        // The ContainsKey check before indexing turns an unknown id into null instead of a
        // KeyNotFoundException.
        if (!m_gacha.ContainsKey(gachaID)) {
            return null;
        }
        return this.m_gacha[gachaID];
    }
}
