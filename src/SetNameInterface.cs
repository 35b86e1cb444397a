using System.Collections;
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// ユーザ名登録結果を保持するクラス（やり取り用）
/// </summary>
public class SetNameInterface : NADB
{
	/// <summary>
	/// 解放処理
	/// </summary>
	public override void Release()
	{
		NADebug.Log("SetNameInterface_Release");
	}

	/// <summary>
	/// <para>リクエスト用データの作成</para>
	/// </summary>
	/// <param name="lastName">姓</param>
	/// <param name="firstName">名</param>
	/// <param name="invcode">招待コード</param>
	public void Command(string lastName, string firstName, string invcode)
	{
		string prm = "";

		// 姓をURLエンコードする
		byte[] bytes = Encoding.UTF8.GetBytes(lastName);
		lastName = BitConverter.ToString(bytes);
		// Each byte becomes "%XX" in uppercase hex. For example, "A" becomes "%41". Multibyte
		// characters produce one escape per byte.
		lastName = "%" + lastName.Replace("-", "%");

		// 名をURLエンコードする
		bytes = Encoding.UTF8.GetBytes(firstName);
		firstName = BitConverter.ToString(bytes);
		firstName = "%" + firstName.Replace("-", "%");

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

		// 姓
		prm += "&lastname=" + lastName;
		// 名
		prm += "&firstname=" + firstName;

		// 招待コード
		prm += "&invcode=" + invcode;

		m_command = "setName.nhn?" + prm;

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
		
		// The reply carries nothing this class keeps.
		base.ConvertData(table);
	}
}
