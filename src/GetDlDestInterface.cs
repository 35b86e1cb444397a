/*
 * Asks the server where to download an item and which version to fetch, through
 * getDLDest.privilix. Command sends the item type and id. ConvertData stores the reply's
 * "downloadpass" as the URL and "ver" as the version, and Url and Ver return them. The ItemID and
 * ItemType enums repeat those of GetCompleteDLInterface with the same numbers.
 */
using System;
using System.Collections;
using UnityEngine;

//////////////////////////////////////////////////////////////
/// アイテムDL問い合わせクラス
//////////////////////////////////////////////////////////////
public class GetDlDestInterface : NADB
{
    /// <summary>
    /// アイテムID
    /// </summary>
    public enum ItemID
    {
        /// <summary>
        /// Ticket = 0, Point = 1, MAX = 2.
        /// </summary>
        Ticket,         //!< チケット
        Point,          //!< ポイント

        MAX,            //!< 最大数
    }
    /// <summary>
    /// アイテム種別
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// Story = 0 through Point = 7, with MAX = 8. Command takes an int, so a value from this
        /// enum has to be cast before it is sent as itemtype.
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

	/// <summary>
	/// Both fields stay null until a reply carries their key. Release does not clear them, so a
	/// later reply without a key keeps the earlier string.
	/// </summary>
	string m_url;
	string m_ver;
	//------------------------------------------------------
    /// <summary>
    /// コンストラクタ
    /// </summary>
	//------------------------------------------------------
	public GetDlDestInterface()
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
        NADebug.Log("GetDlDestInterface_Release");
    }
	//------------------------------------------------------
    /// <summary>
    /// コマンド
    /// </summary>
	//------------------------------------------------------
	public void Command(int type, string id)
	{	
		string para;
		// Example: type 3 and id "a1" end the query with "&itemtype=3&itemid=a1".
		para = "uid=" + DataBase.Inst().Login().UID()
			+ "&ticket=" + NAHsp.GetTicket()
			+ "&appver=" + PrileLin.NAFileSave.Inst().Version().app 
			+ "&dataver=" + PrileLin.NAFileSave.Inst().Version().file
			+ "&os=" + DBGDefine.OS + "&s=" + DBGDefine.CODING 
            + "&itemtype=" + type + "&itemid=" + id;

		m_command = "getDLDest.privilix?" + para;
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
	
		Release();
			
		// 親クラス
		base.ConvertData(table);

        if (table [ "downloadpass" ] != null) {
            // The reply key is "downloadpass", but Url is what returns it; the value is copied as
            // text.
            m_url = table [ "downloadpass" ].ToString();
        }
        if (table [ "ver" ] != null) {
            m_ver = table [ "ver" ].ToString();
        }
	}
	//------------------------------------------------------.
    /// <summary>
    /// URL.
    /// </summary>
	//------------------------------------------------------.
	public string Url()
    {
        return m_url;
    }
	//------------------------------------------------------.
    /// <summary>
    /// ver.
    /// </summary>
	//------------------------------------------------------.
	public string Ver()
    {
        return m_ver;
    }

}
