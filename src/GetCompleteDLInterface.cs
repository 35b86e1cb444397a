/*
 * Reports a completed download to the server through completeDL.privilix, sending the item type
 * and the item id. ConvertData passes the reply to NADB's ConvertData and keeps nothing here, so
 * the class has no getters of its own. Release only logs.
 */
using System;
using System.Collections;
using UnityEngine;

//////////////////////////////////////////////////////////////
/// アイテム配布達成課金情報取得クラス
//////////////////////////////////////////////////////////////
public class GetCompleteDLInterface : NADB
{
    /// <summary>
    /// アイテムID
    /// </summary>
    public enum ItemID
    {
        /// <summary>
        /// Ticket is 0 and Point is 1; MAX is 2, which equals the number of real entries.
        /// </summary>
        Ticket,         //!< チケット
        Point,          //!< ポイント

        MAX,            //!< 最大数
    };
    /// <summary>
    /// アイテム種別
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// Values run from Story = 0 to Point = 7, with MAX = 8. Command takes a plain int, so an
        /// ItemType value has to be cast to int to be sent as itemtype.
        /// </summary>
        Story,          //!< エピソード
        Still,          //!< スチル
        Miteru,         //!< ミーテル
        AnimFilm,       //!< アニメ
        Voice,          //!< ボイス
        CD,             //!< CD
        Movie,          //!< 動画
        Point,          //!< ポイント

        MAX,            //!< 最大数
    }
	//------------------------------------------------------
    /// <summary>
    /// コンストラクタ
    /// </summary>
	//------------------------------------------------------
	public GetCompleteDLInterface()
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
        NADebug.Log("GetCompleteDLInterface_Release");
    }
	//------------------------------------------------------
    /// <summary>
    /// コマンド
    /// </summary>
	//------------------------------------------------------
	public void Command(int type,string id)
	{	
		string para;
		// type and id are appended as they are, and type goes out as its decimal number.
		para = "uid=" + DataBase.Inst().Login().UID()
			+ "&ticket=" + NAHsp.GetTicket()
			+ "&appver=" + PrileLin.NAFileSave.Inst().Version().app 
			+ "&dataver=" + PrileLin.NAFileSave.Inst().Version().file
			+ "&os=" + DBGDefine.OS + "&s=" + DBGDefine.CODING 
            + "&itemtype=" + type + "&itemid=" + id;

		m_command = "completeDL.privilix?" + para;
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
	
		// Release only logs here, so calling it first leaves no state to reset.
		Release();
			
		// 親クラス
		base.ConvertData(table);
    }
}
