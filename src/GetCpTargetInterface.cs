/*
 * Sends the getCpTarget.privilix request and passes the reply to NADB's ConvertData without
 * keeping any result in this class.
 */
using System;
using System.Collections;
using UnityEngine;

//////////////////////////////////////////////////////////////
/// CP対象者取得クラス
//////////////////////////////////////////////////////////////
public class GetCpTargetInterface : NADB
{
	//------------------------------------------------------
    /// <summary>
    /// コンストラクタ
    /// </summary>
	//------------------------------------------------------
	public GetCpTargetInterface()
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
        NADebug.Log("GetCpTargetInterface_Release");
    }
	//------------------------------------------------------
    /// <summary>
    /// コマンド
    /// </summary>
	//------------------------------------------------------
	public void Command(int no)
	{	
		// The query holds only the shared session fields: uid, ticket, app and data versions, OS
		// and the coding value.
		string para;
		para = "uid=" + DataBase.Inst().Login().UID()
			+ "&ticket=" + NAHsp.GetTicket()
			+ "&appver=" + PrileLin.NAFileSave.Inst().Version().app 
			+ "&dataver=" + PrileLin.NAFileSave.Inst().Version().file
			+ "&os=" + DBGDefine.OS + "&s=" + DBGDefine.CODING;

		m_command = "getCpTarget.privilix?" + para;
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
	
		// Release only writes a log line, so this class holds no state of its own between replies.
		Release();
			
		// 親クラス
		base.ConvertData(table);
    }
}
