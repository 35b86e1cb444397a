/*
 * Holds process-wide state in static fields: saved page numbers for the gacha, collection, result
 * and story-select screens, assorted flags, a download URL and the current ScriptPlayData. Values
 * persist across screens until a setter overwrites them. Scenario playback is set up through
 * ScriptFileID or ScriptFile, given a resume position with ScriptData and tags with ScriptTagData,
 * and reset with ScriptDataClear. AllDeleteFlag is read-once: reporting true also clears it.
 */
using PrileLin;
using System.Collections.Generic;

public class GameState
{
    // ガチャ種別（getGachaPrice の gachatype）。ボイスコレ以外はミニコレ
    public enum GACHA_TYPE
    {
        VOICE_COLLE = 1,
    }

    // アプリ初回起動用.
    private static bool m_first_load = false;
    // アプリ一時停止フラグ.
    private static bool m_pause = false;
    // 再描画フラグ  
    private static bool m_re_init = false;
    // シナリオスクリプト
    private static ScriptPlayData m_script = new ScriptPlayData();
    //退避用snoの保存
    private static string m_before_sno = string.Empty;
    //App版のダウンロードのURL
    private static string m_dl_url = string.Empty;

    //HSPから帰ってるフラグ
    private static bool m_return_hsp = false;
    //全部削除フラグ
    private static bool m_all_delete_flag = false;

    //ガチャトップ表示ページ
    private static int m_gacha_top_page = 0;
    //コレクショントップ表示ページ
    private static int m_collection_page = 0;
    //ガチャ獲得品表示ページ
    private static int m_gacha_result_page = 0;
    //ストーリーセレクト表示ページ
    private static int m_story_select_page = 0;
    private static bool m_invite_visible = false;

    ////////////
    //プロパティ
    ////////////
    /// <summary>
    /// ダウンロードのURL獲得
    /// </summary>
    public static string DL_URL
    {
        set { m_dl_url = value; }
        get { return m_dl_url; }
    }

    //ガチャトップ表示ページプロパティ
    public static int GACHA_TOP_PAGE
    {
        // The page setters store any int without a range check.
        set { m_gacha_top_page = value; }
        get { return m_gacha_top_page; }
    }
    //コレクショントップ表示ページプロパティ
    public static int COLLECTION_PAGE
    {
        set { m_collection_page = value; }
        get { return m_collection_page; }
    }
    //ガチャ獲得品表示ページプロパティ
    public static int GACHA_RESULT_PAGE
    {
        set { m_gacha_result_page = value; }
        get { return m_gacha_result_page; }
    }
    //ストーリー選択表示ページプロパティ
    public static int STORY_SELECT_PAGE
    {
        set { m_story_select_page = value; }
        get { return m_story_select_page; }
    }

    //招待表示フラグプロパティ
    public static bool INVITE_VISIBLE
    {
        set { m_invite_visible = value; }
        get { return m_invite_visible; }     
    }


    // 再描画フラグを立てる
    public static void SetReInit()
    {
        // Nothing in this class sets the flag back to false, so once set it stays true.
        m_re_init = true;
    }

    // 再描画フラグを取得
    public static bool GetReInit()
    {
        return m_re_init;
    }

    /// <summary>
    /// 退避用snoを保存
    /// </summary>
    /// <param name="string">退避用sno</param>
    public static void SetBeforeSno(string no)
    {
        m_before_sno = no;
    }


    /// <summary>
    /// 退避用snoを呼び出し
    /// </summary>
    /// <returns>string 退避用sno</returns>
    public static string GetBeforeSno()
    {
        return m_before_sno;
    }


    /// <summary>
    /// HSP経由、ＤＢよりはじめるときのフラグ
    /// </summary>
    public static void SetReturnHsp(bool flg)
    {
        m_return_hsp = flg;
    }

    /// <summary>
    /// HSP経由、ＤＢよりはじめるときのフラグ
    /// </summary>
    public static bool GetReturnHsp()
    {
        return m_return_hsp;
    }

    /// <summary>
    /// 全部削除処理
    /// </summary>
    public static void SetAllDeleteFlag(bool flg)
    {
        m_all_delete_flag = flg;
    }

    /// <summary>
    /// 全部削除処理
    /// </summary>
    public static bool AllDeleteFlag()
    {
        // Read-once: after SetAllDeleteFlag(true), two calls in a row return true and then false.
        if (m_all_delete_flag == true)
        {
            m_all_delete_flag = false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// シナリオスクリプトファイル指定
    /// </summary>
    /// <param name='file'>
    /// ファイル名
    /// </param>
    public static void ScriptFile(string file)
    {
        m_script.scriptFile = file;
    }


    /// <summary>
    /// シナリオスクリプトファイル指定(ID型)
    /// </summary>
    /// <param name='file'>
    /// ID
    /// </param>
    public static void ScriptFileID(
        string label,
        byte   id, 
        byte   kind, 
        byte   no, 
        byte   part,
        byte   num)
    {
        // flg 0 marks a fresh start from the beginning; ScriptData sets it to 1 together with a
        // resume position.
        m_script.flg        = 0;
        m_script.label      = label;
        m_script.Heroine    = id; //ヒロイン
        m_script.Kind       = kind; //シナリオの種類
        m_script.No         = no;
        m_script.Part       = part;
        m_script.Branch     = num;
        m_script.state      = -1;
        m_script.finish     = false; //エピソード終了フラグをリセット
        m_script.line       = 0;
        m_script.NextNo     = m_script.No;
        m_script.NextPart   = m_script.Part;
        m_script.NextBranch = m_script.Branch;
        // The name is the id entry of ScriptChara, the kind entry of ScriptKind, an underscore, No
        // as two digits and the num entry of ScriptType; No 3 gives _03. Unlike
        // CreateScriptFileName, the part is not in this name.
        m_script.scriptFile = COMMDefine.ScriptChara[id] + //! さつき and ココナ
                              COMMDefine.ScriptKind[kind] + "_" +
                              m_script.No.ToString("D2") + COMMDefine.ScriptType[num];
    }

    //HP
    public static string CreateScriptFileName(
        byte   id,
        byte   kind,
        byte   no,
        byte   part,
        byte   num)
    {
        // Uses the same table lookups as ScriptFileID but adds an underscore and the part as two
        // digits: no 1, part 12 yields _01_12 between the kind and type entries. It reads and
        // changes no state.
        string file = string.Empty;
        //シナリオファイル作成
        file = COMMDefine.ScriptChara[id] + //! さつき and ココナ
               COMMDefine.ScriptKind[kind] + "_" +
               no.ToString("D2") + "_" + part.ToString("D2") + COMMDefine.ScriptType[num];

        return file;
    }


    /// <summary>
    /// スクリプト再生データ設定
    /// </summary>
    public static void ScriptData(byte type, int id, int cnt, int line)
    {
        // flg 1 marks that a resume position was given; ScriptFileID and ScriptDataClear set it
        // back to 0.
        m_script.flg = 1;
        m_script.type = type;
        m_script.id = id;
        m_script.cnt = cnt;
        m_script.line = line;
    }

    /// <summary>
    /// 終了フラグを渡す
    /// </summary>
    /// <param name="bool">bFinish</param>
    public static void Scriptinish(bool bFinish)
    {
        // Only sets finish; ScriptFileID resets it to false.
        m_script.finish = bFinish;
    }


    /// <summary>
    /// タグ情報登録
    /// </summary>
    /// <param name='tag'>
    /// タグ
    /// </param>
    public static void ScriptTagData(string tag)
    {
        // Created on first use because ScriptDataClear sets the list to null.
        if (m_script.tagData == null)
            m_script.tagData = new List<string>();
        m_script.tagData.Add(tag);
    }

    /// <summary>
    /// シナリオスクリプトを渡す
    /// </summary>
    /// <param name="ScriptPlayData">データ</param>
    public static void SetScriptPlayData(ScriptPlayData data)
    {
        // Replaces the whole object; later ScriptFileID, ScriptData and ScriptTagData calls write
        // into the one given here.
        m_script = data;
    }

    /// <summary>
    /// シナリオスクリプトを渡す
    /// </summary>
    /// <returns>ScriptPlayData</returns>
    public static ScriptPlayData GetScriptPlayData()
    {
        return m_script;
    }

    /// <summary>
    /// シナリオスクリプトを削除
    /// </summary>
    public static void ScriptDataClear()
    {
        // Resets only the resume fields and tags; heroine, episode numbers, label, file name and
        // finish keep their values.
        m_script.flg = 0;
        m_script.type = 0;
        m_script.id = 0;
        m_script.cnt = 0;
		m_script.line = 0;
        if (m_script.tagData != null)
        {
            m_script.tagData.Clear();
            m_script.tagData = null;
        }
        // Also drops the script log held by the save singleton, leaving it null rather than empty.
        if (PrileLin.NAFileSave.Inst().ScriptSave().log != null)
        {
            PrileLin.NAFileSave.Inst().ScriptSave().log.Clear();
            PrileLin.NAFileSave.Inst().ScriptSave().log = null;
        }
    }

    // アプリ初回起動用getメソッド.
    public static bool GetFirstLoad()
    {
        return m_first_load;
    }

    // アプリ初回起動用setメソッド.
    public static void SetFirstLoad(bool flg)
    {
        m_first_load = flg;
    }

    // アプリ一時停止フラグgetメソッド.
    public static bool GetPause()
    {
        return m_pause;
    }

    // アプリ一時停止フラグsetメソッド.
    public static void SetPause(bool flg)
    {
        m_pause = flg;
    }
}
