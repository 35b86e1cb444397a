/*
 * Claims a reward through receiveReward.privilix and keeps what the reply says was given. Command
 * sends the reward type and id. ConvertData always builds a new RewardInfo, then fills its item
 * part from the reply's "item" table and its user part from the "user" table. Item returns that
 * RewardInfo.
 */
using System;
using System.Collections;

//////////////////////////////////////////
/// アイテムDB.
//////////////////////////////////////////
public class GetRewardInterface : NADB
{

    //------------------------------------------------------.
    // メンバー.
	//------------------------------------------------------.
	private RewardInfo m_reward = null;

	//------------------------------------------------------
    /// <summary>
    /// コンストラクタ.
    /// </summary>
	//------------------------------------------------------
	public GetRewardInterface()
	{
	}
	//------------------------------------------------------
    /// <summary>
    /// 解放.
	/// ラップするときは親のコードを必ず記載.
    /// </summary>
	//------------------------------------------------------
    public override void Release()
    {
    	// The log line is written only when there was a reward to drop.
    	if (m_reward != null)
    	{
    		m_reward = null;
    		NADebug.Log("GetRewardInterface_Release");
		}
    }
	//------------------------------------------------------
    /// <summary>
    /// コマンド.
    /// </summary>
	//------------------------------------------------------
	public void Command(int type, int id)
	{	
		string para;
		// type and id are both ints written in decimal, so type 2 and id 10 end the query with
		// "&rewardtype=2&rewardid=10".
		para = "uid=" + DataBase.Inst().Login().UID()
			+ "&ticket=" + NAHsp.GetTicket()
			+ "&appver=" + PrileLin.NAFileSave.Inst().Version().app 
			+ "&dataver=" + PrileLin.NAFileSave.Inst().Version().file
			+ "&os=" + DBGDefine.OS + "&s=" + DBGDefine.CODING 
			+ "&rewardtype=" + type + "&rewardid=" + id;
		
		m_command = "receiveReward.privilix?" + para;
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
    /// データ変換.
	/// 必ず呼ぶ.
    /// </summary>
	//------------------------------------------------------.
    public override void ConvertData(Hashtable table)
    {
		Release();

		// 親クラス.
		base.ConvertData(table);

        // A RewardInfo exists after every conversion, even when the reply has neither table; item
        // and user then keep their defaults.
        m_reward = new RewardInfo();
        // The flag starts true and is cleared by any blank item field. Example: itemtype "1",
        // itemid "5" and cnt "" set the type and id, leave cnt at its default and turn the flag
        // false. With no "item" table at all, the flag stays true.
        m_reward.update_item_cache = true;
		
		// アイテム情報.
		Hashtable us = table [ "item" ] as Hashtable;
		if (us != null) {
            m_reward.item = new RewardItem();
			// The empty-string checks guard the Convert calls, which would throw FormatException
			// on blank text.
			if (!string.IsNullOrEmpty(us [ "itemtype" ].ToString())){
				m_reward.item.itemtype = Convert.ToInt32(us [ "itemtype" ]);
            }
            else { m_reward.update_item_cache = false; }
			if (!string.IsNullOrEmpty(us [ "itemid" ].ToString())){
				m_reward.item.itemid = us [ "itemid" ].ToString();
            }
            else { m_reward.update_item_cache = false; }
			if (!string.IsNullOrEmpty(us [ "cnt" ].ToString())){
            	m_reward.item.cnt = Convert.ToInt32(us [ "cnt" ]);
            }
            else { m_reward.update_item_cache = false; }
		}

		// user情報.
		Hashtable st = table [ "user" ] as Hashtable;
		if (st != null) {
            // A blank ticket or point value is skipped without touching update_item_cache, which
            // reflects only the item table.
            m_reward.user = new RewardUser();
			if (!string.IsNullOrEmpty(st [ "ticket" ].ToString())){
				m_reward.user.ticket = Convert.ToInt32(st [ "ticket" ]);
            }
			if (!string.IsNullOrEmpty(st [ "point" ].ToString())){
				m_reward.user.point = Convert.ToInt32(st [ "point" ]);
            }
		}
		
    }
	//------------------------------------------------------.
    /// <summary>
    /// 報酬情報を返す.
    /// </summary>
	//------------------------------------------------------.
	public RewardInfo Item()
    {
        return this.m_reward;
    }
}
