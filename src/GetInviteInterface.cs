/*
 * Reports an invite count to the server through completeInvite.privilix and keeps the ticket count
 * from the reply. Command sends the count as "invitecnt". ConvertData reads "ticket" from the
 * reply's "user" table, and Ticket returns it.
 */
using System;
using System.Collections;
using UnityEngine;

//////////////////////////////////////////////////////////////
/// DBクラス
//////////////////////////////////////////////////////////////
public class GetInviteInterface : NADB
{
    //------------------------------------------------------.
    // メンバー.
	//------------------------------------------------------.
	private int ticket;

	//------------------------------------------------------
    /// <summary>
    /// コンストラクタ
    /// </summary>
	//------------------------------------------------------
	public GetInviteInterface()
	{
	}
	//------------------------------------------------------
    /// <summary>
    /// 解放
    /// </summary>
	/// ラップするときは親のコードを必ず記載
	//------------------------------------------------------
    public override void Release()
    {	
        NADebug.Log("GetInviteInterface_Release");
    }
	//------------------------------------------------------
    /// <summary>
    /// コマンド
    /// </summary>
	//------------------------------------------------------
	public void Command(int cnt)
	{	
		string para;
		// cnt goes into the query in decimal, so 5 gives "&invitecnt=5".
		para = "uid=" + DataBase.Inst().Login().UID()
			+ "&ticket=" + NAHsp.GetTicket()
			+ "&appver=" + PrileLin.NAFileSave.Inst().Version().app 
			+ "&dataver=" + PrileLin.NAFileSave.Inst().Version().file
			+ "&os=" + DBGDefine.OS + "&s=" + DBGDefine.CODING
			+ "&invitecnt=" + cnt;

		m_command = "completeInvite.privilix?" + para;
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
    /// データ変換
	/// 必ず呼ぶ
    /// </summary>
	//------------------------------------------------------
    public override void ConvertData(Hashtable table)
    {
	
		// Release only logs, so ticket keeps its old value unless this reply has a "user" table.
		Release();
			
		// 親クラス
		base.ConvertData(table);
    	
        Hashtable us = table [ "user" ] as Hashtable;
        if (us != null) {
    		// Convert.ToInt32 gives 0 when "user" has no "ticket" key, so the stored count becomes
    		// 0 even though the table exists.
    		this.ticket = Convert.ToInt32(us [ "ticket" ]);
        }
	}
	//------------------------------------------------------
    /// <summary>
    /// チケットを返す.
    /// </summary>
	//------------------------------------------------------
    public int Ticket()
    {
        // Returns 0 before any reply has set the count.
        return this.ticket;
    }
}
