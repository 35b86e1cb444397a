/*
 * Holds the item purchase request and its reply. Command(itemtype, selltype) stores the query
 * path, DataBase.Access(Type.BuyItem) sends it through the parameterless Command, and ConvertData
 * reads the reply into tryalcnt().
 */
using System;
using System.Collections;
public class BuyItemInterface : NADB
{
    private int m_tryalcnt;

    /******************************************************************************/
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /******************************************************************************/
    public BuyItemInterface() { }

    /******************************************************************************/
    /// <summary>
    /// 処理終了
    /// </summary>
    /******************************************************************************/
    public override void Release()
    {
    }
    /******************************************************************************/
    /// <summary>
    /// Command アイテム購入
    /// </summary>
    /// <param name="itemtype">アイテム種別</param>
    /// <param name="selltype">売り方</param>
    /******************************************************************************/
    public void Command(int itemtype, int selltype)
    {
        string param = "uid=" + DataBase.Inst().Login().UID()
			+ "&ticket=" + NAHsp.GetTicket()
			+ "&appver=" + PrileLin.NAFileSave.Inst().Version().app
			+ "&dataver=" + PrileLin.NAFileSave.Inst().Version().file
			+ "&os=" + DBGDefine.OS
			+ "&s=" + DBGDefine.CODING
            + "&itemtype=" + itemtype.ToString()
            + "&selltype=" + selltype.ToString() ;

		// The stored command is reused by every later Access or ReAccess of Type.BuyItem until
		// this method runs again.
		m_command = "buyItem.nhn?" + param;

		// Clearing the URLs before sending means they hold only what the next reply supplies.
		m_appUrl = string.Empty;
		m_gameUrl = string.Empty;
		m_fileUrl = string.Empty;
    }

    public override string Command()
    {
        return m_command;
    }

    /******************************************************************************/
    /// <summary>
    /// ConvertData Jsonからデータに変換
    /// </summary>
    /// <param name="Hashtable">変換するテーブル</param>
    /******************************************************************************/
    public override void ConvertData(Hashtable table)
    {
        Release();


        base.ConvertData(table);

        // If user is absent or not an object, m_tryalcnt keeps its value from an earlier reply,
        // because Release clears nothing. A user object without tryalcnt gives 0 through
        // Convert.ToInt32.
        Hashtable user = table["user"] as Hashtable;

        if (user != null)
        {
            m_tryalcnt = Convert.ToInt32(user["tryalcnt"]);
        }

    }
    public int tryalcnt()
    {
        return m_tryalcnt;
    }
}
