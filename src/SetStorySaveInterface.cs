using System.Collections;
using UnityEngine;

/// <summary>
/// ストーリー試している情報の記録を行う結果を保持するクラス（やり取り用）
/// </summary>
public class SetStorySaveInterface : NADB
{
	/// <summary>
	/// 解放処理
	/// </summary>
	public override void Release()
	{
		NADebug.Log("SetStorySaveInterface_Release");
	}

	/// <summary>
	/// <para>リクエスト用データの作成</para>
	/// </summary>
	/// <param name="sid">ストーリーID</param>
	/// <param name="epno">章No</param>
	/// <param name="ptno">話No</param>
	/// <param name="brno">次のシーン分岐数</param>
	/// <param name="stch">ストーリー進行状況取得文字列</param>
	/// <param name="bFinished">流し読みフラグ</param>
	/// <param name="memories">読み返し数</param>
	public void Command(string sid, int epno, int ptno, int brno, string stch, bool bFinished, int memories)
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
		prm += "&sid=" + sid;
		// 章No
		prm += "&epno=" + epno.ToString();
		// 話No
		prm += "&ptno=" + ptno.ToString();
		// 次のシーン分岐数
		prm += "&brno=" + brno.ToString();
		// ストーリー進行状況取得文字列
		prm += "&stch=" + stch;
		// 流し読みフラグ
		prm += "&isrd=" + (bFinished ? "1" : "0");
		// 読み返し数
		prm += "&clrd=" + memories.ToString();

		// For example: "setStorySave.nhn?...&sid=x&epno=1&ptno=2&brno=0&stch=...&isrd=1&clrd=3".
		m_command = "setStorySave.nhn?" + prm;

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
		
		// Only base-class handling applies to the reply.
		base.ConvertData(table);
	}
}
