/*
 * Asks the server for an address and a flag through getAddress.privilix and keeps both for the
 * caller. Command builds the query from the shared session fields: login uid, ticket, app and data
 * versions, OS and the coding value. ConvertData reads "address" and "magflg" from the reply, and
 * GetAddress and GetMagFlg return them.
 */
using System;
using System.Collections;
using UnityEngine;

//////////////////////////////////////////////////////////////
/// DBクラス
//////////////////////////////////////////////////////////////
public class GetAddressInterface : NADB
{
	/// <summary>
	/// Starts empty, and Release does not reset it, so a reply without "address" leaves the
	/// previous value in place.
	/// </summary>
	string m_address = string.Empty;
	/// <summary>
	/// Follows the same rule as m_address: only a reply that carries "magflg" changes it; otherwise
	/// it keeps 0 or the last value.
	/// </summary>
	int m_magflg = 0;
	//------------------------------------------------------
    /// <summary>
    /// コンストラクタ
    /// </summary>
	//------------------------------------------------------
	public GetAddressInterface()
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
        NADebug.Log("GetAddressInterface_Release");
    }
	//------------------------------------------------------
    /// <summary>
    /// コマンド
    /// </summary>
	//------------------------------------------------------
	public void Command(int no)
	{	
		string para;
		para = "uid=" + DataBase.Inst().Login().UID()
			+ "&ticket=" + NAHsp.GetTicket()
			+ "&appver=" + PrileLin.NAFileSave.Inst().Version().app 
			+ "&dataver=" + PrileLin.NAFileSave.Inst().Version().file
			+ "&os=" + DBGDefine.OS + "&s=" + DBGDefine.CODING;

		m_command = "getAddress.privilix?" + para;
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
	
		// Release here only writes a log line, so it clears neither field before the new reply is
		// read.
		Release();
			
		// 親クラス
		base.ConvertData(table);
		
		// アドレス
        if (table[ "address" ] != null) {
			m_address = table[ "address" ].ToString();
        }
		
        if (table[ "magflg" ] != null) {
        	// Convert.ToInt32 accepts numeric text such as "1", but non-numeric text throws
        	// FormatException.
        	m_magflg = Convert.ToInt32(table[ "magflg" ]);
        }
    }
	//------------------------------------------------------
    /// <summary>
    /// アドレスを返す.
    /// </summary>
	//------------------------------------------------------
    public string GetAddress()
    {
        return this.m_address;
    }
	//------------------------------------------------------
    /// <summary>
    /// magflgを返す.
    /// </summary>
	//------------------------------------------------------
    public int GetMagFlg()
    {
        return this.m_magflg;
    }	
}
