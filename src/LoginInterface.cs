/*
 * Logs in through login.privilix and keeps the uid from the reply. Command differs from the other
 * requests here in two ways: it sends NAHsp.GetMemberNo as "sno" instead of a uid, and it sends a
 * fixed "s" value instead of DBGDefine.CODING. ConvertData stores "uid" and copies the reply's "s"
 * into DBGDefine.CODING, which the other request classes append as their "s" parameter.
 */
using System;
using System.Collections;
using UnityEngine;

//////////////////////////////////////////////////////////////
/// DBクラス
//////////////////////////////////////////////////////////////
public class LoginInterface : NADB
{
    //------------------------------------------------------.
    // メンバー.
	//------------------------------------------------------.
	private string m_uid;

	//------------------------------------------------------
    /// <summary>
    /// コンストラクタ
    /// </summary>
	//------------------------------------------------------
	public LoginInterface()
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
        NADebug.Log("LoginInterface_Release");
    }
	//------------------------------------------------------
    /// <summary>
    /// コマンド
    /// </summary>
	//------------------------------------------------------
	public void Command(int no)
	{	
		string para;
		// The literal 1 is appended as text, giving "&s=1".
		para = "sno=" + NAHsp.GetMemberNo()
			+ "&ticket=" + NAHsp.GetTicket()
			+ "&appver=" + PrileLin.NAFileSave.Inst().Version().app 
			+ "&dataver=" + PrileLin.NAFileSave.Inst().Version().file
			+ "&os=" + DBGDefine.OS + "&s=" + 1;

		m_command = "login.privilix?" + para;
        m_appUrl = string.Empty;
        m_gameUrl = string.Empty;
        m_fileUrl = string.Empty;
	}
	//------------------------------------------------------
    /// <summary>
    /// コマンド
    /// </summary>
	//------------------------------------------------------
	public override string Command()
	{
		return m_command;
	}
	//------------------------------------------------------
    /// <summary>
    /// UIDを返す
    /// </summary>
	//------------------------------------------------------
	public string UID()
	{
		// Returns null before any reply with "uid" has been converted.
		return m_uid;
	}
	//------------------------------------------------------
    /// <summary>
    /// データ変換
	/// 必ず呼ぶ
    /// </summary>
	//------------------------------------------------------
    public override void ConvertData(Hashtable table)
    {
	
		Release();
			
		// 親クラス
		base.ConvertData(table);
			
		//uid
        if (table[ "uid" ] != null) {
			// m_uid keeps its previous value when the reply has no "uid", since Release does not
			// clear it.
			m_uid = table[ "uid" ].ToString();
        }	
		
		if (table [ "s" ] != null) {
            // This changes a shared static value, so only commands built after this reply carry
            // the new "s".
            DBGDefine.CODING = table [ "s" ].ToString ();
        }
    }

}
