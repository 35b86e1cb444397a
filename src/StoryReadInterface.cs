using System.Collections;

/// <summary>
/// ストーリー読み終わったかどうかの情報記録を行う結果を保持するクラス（やり取り用）
/// </summary>
public class StoryReadInterface : NADB
{
	/// <summary>
	/// 解放処理
	/// </summary>
	public override void Release()
	{
		NADebug.Log("StoryReadInterface_Release");
	}

	/// <summary>
	/// <para>リクエスト用データの作成</para>
	/// </summary>
	/// <param name="storyid">ストーリーID</param>
	/// <param name="chapterno">章No</param>
	public void Command(string storyid, int chapterno)
	{
		string prm = "";

		// UID
		prm += "uid=" + DataBase.Inst().Login().UID();

		// ログイン認証が成功時にPHPからもらったチケット情報
		prm += "&ticket=" + NAHsp.GetTicket();
		// アプリバージョン
		prm += "&appver=" + PrileLin.NAFileSave.Inst().Version().app;
		// データバージョン
		prm += "&dataver=" + PrileLin.NAFileSave.Inst().Version().file;
		// OS
		prm += "&os=" + DBGDefine.OS;

		// 連
		prm += "&s=" + DBGDefine.CODING;

		// ストーリーID
		prm += "&storyid=" + storyid;
		// 章No
		prm += "&chapterno=" + chapterno;

		m_command = "storyReadEnd.nhn?" + prm;

		m_appUrl = string.Empty;
		m_gameUrl = string.Empty;
		m_fileUrl = string.Empty;
	}

	/// <summary>
	/// 送信データの取得
	/// </summary>
	/// <returns></returns>
	public override string Command()
	{
		return m_command;
	}

	/// <summary>
	/// <para>通信終了時のコールバック</para>
	/// </summary>
	/// <param name="table">受け取ったレスポンス情報</param>
	public override void ConvertData(Hashtable table)
	{
		// 解放処理
		Release();

		// Nothing beyond the base class is kept from the reply.
		base.ConvertData(table);
	}
}
