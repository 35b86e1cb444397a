/*
 * Base class for every request object that DataBase dispatches to. A subclass supplies its request
 * through m_command or a Command override and extends ConvertData. Here ConvertData reads the
 * fields common to every reply: retcode goes to DataBase as the error code, retmsg and retsubcode
 * are kept, and optional server URLs are copied both here and into DataBase.
 */
using System;
using System.Collections;

/// <summary>
/// データベース通信インターフェースの基底クラス
/// </summary>
public class NADB
{
    public int m_errorCode;
    public int m_retsubcode;
    public string m_command = string.Empty;
    public string m_errorMsg = string.Empty;
    public string m_appUrl = string.Empty;
    public string m_gameUrl = string.Empty;
    public string m_fileUrl = string.Empty;

    public NADB() { }

    /******************************************************************************/
    /// <summary>
    /// Command 通信コマンドを返す
    /// </summary>
    /******************************************************************************/
    public virtual string Command()
    {
        return m_command;
    }

    /******************************************************************************/
    /// <summary>
    /// 処理終了
    /// </summary>
    /******************************************************************************/
    public virtual void Release()
    {
    }

    /******************************************************************************/
    /// <summary>
    /// ErrorMsg エラーメッセージを返す
    /// </summary>
    /// <returns>エラーメッセージ</returns>
    /******************************************************************************/
    public string ErrorMsg()
    {
        string msg = m_errorMsg;
        // While the last request has failed in transport or timed out, the fixed failure text
        // replaces any message left from an earlier reply.
        if (DataBase.Inst().ErrorFlag())
        {
            msg = "通信に失敗しました。";
        }
        NADebug.Log("error_message:" + msg);
        return msg;
    }

    /******************************************************************************/
    /// <summary>
    /// RetSubCode リターンサブコードを返す
    /// </summary>
    /// <returns>リターンサブコード</returns>
    /******************************************************************************/
    public int RetSubCode()
    {
        return m_retsubcode;
    }

    /******************************************************************************/
    /// <summary>
    /// ConvertData Jsonからデータに変換
    /// </summary>
    /// <param name="table">変換するテーブル</param>
    /******************************************************************************/
    public virtual void ConvertData(Hashtable table)
    {
        // retcode, retmsg and retsubcode are read from every reply. A missing retmsg cannot be
        // converted with ToString, while missing numbers become 0.
        DataBase.Inst().SetErrorCode(Convert.ToInt32(table["retcode"]));
        m_errorMsg = table["retmsg"].ToString();
        m_retsubcode = Convert.ToInt32(table["retsubcode"]);

        // The URL keys are optional; when one is absent, both this object and DataBase keep their
        // earlier values.
        if (table["appstoreurl"] != null)
        {
            m_appUrl = table["appstoreurl"].ToString();
            DataBase.Inst().AppUrl = m_appUrl;
        }

        if (table["gamesrvurl"] != null)
        {
            m_gameUrl = table["gamesrvurl"].ToString();
            DataBase.Inst().GameUrl = m_gameUrl;
        }

        if (table["dlsrvurl"] != null)
        {
            m_fileUrl = table["dlsrvurl"].ToString();
            DataBase.Inst().FileUrl = m_fileUrl;
        }
    }
}
