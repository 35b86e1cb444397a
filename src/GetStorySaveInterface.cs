/*
 * Downloads saved reading progress through getStorySave.privilix and hands each record to
 * PrileLin.NAFileSave instead of keeping it. Each "storysave" row gives a story id, episode, page,
 * branch, a text field and a read count, and the read count is turned into a bool. Each
 * "storymemory" row gives a story id and a read value that is passed on as an int. The class keeps
 * no state of its own.
 */
using System;
using System.Collections;
using UnityEngine;

//////////////////////////////////////////////////////////////
/// 閲覧情報DBクラス
//////////////////////////////////////////////////////////////
public class GetStorySaveInterface : NADB
{
    //------------------------------------------------------
    /// <summary>
    /// コンストラクタ
    /// </summary>
    //------------------------------------------------------
    public GetStorySaveInterface()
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
        NADebug.Log("GetStorySaveInterface_Release");
    }
    //------------------------------------------------------
    /// <summary>
    /// コマンド
    /// </summary>
    //------------------------------------------------------
    public void Command(int n)
    {
        string para;
        // Only the shared session fields are sent with this request.
        para = "uid=" + DataBase.Inst().Login().UID()
            + "&ticket=" + NAHsp.GetTicket()
            + "&appver=" + PrileLin.NAFileSave.Inst().Version().app 
            + "&dataver=" + PrileLin.NAFileSave.Inst().Version().file
            + "&os=" + DBGDefine.OS + "&s=" + DBGDefine.CODING;

        m_command = "getStorySave.privilix?" + para;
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

		//ストーリー閲覧情報.
        ArrayList saveTable = table["storysave"] as ArrayList;
        if (saveTable != null) {
            // Rows are passed on in reply order, with one getSaveDataFromDB call for each row.
            foreach (Hashtable hstable in saveTable) {
                string storyid   = hstable["sid"].ToString();
                // Convert.ToInt32 gives 0 for a missing key, so an absent epno, ptno or brno is
                // passed on as 0.
                int    ep        = Convert.ToInt32(hstable["epno"]);
                int    page      = Convert.ToInt32(hstable["ptno"]);
                int    branch    = Convert.ToInt32(hstable["brno"]);
                string ch        = hstable["stch"].ToString();
                int    isRead    = Convert.ToInt32(hstable["isrd"]);
                // An isRead value above 0 counts as read: 2 gives true, while 0 or a negative
                // value gives false.
                PrileLin.NAFileSave.Inst().getSaveDataFromDB(storyid, ep, page, branch, ch, isRead > 0 ? true : false);
            }
        }

        //メモリアルリスト
        ArrayList saveMem = table["storymemory"] as ArrayList;
        if (saveMem != null) {
            foreach (Hashtable hstable in saveMem) {
                string storyid   = hstable["sid"].ToString();
                int    isRead    = Convert.ToInt32(hstable["clrd"]);
                // Unlike the save rows, the memory value is passed on as the raw int rather than
                // as a bool.
                PrileLin.NAFileSave.Inst().getSaveMemoryFromDB(storyid, isRead);
            }
        }
    }
}
