using System;
using System.Text;
using System.Collections;
using UnityEngine;

/// <summary>
/// メールアドレス登録結果を保持するクラス（やり取り用）
/// </summary>
public class SetAddressInterface : NADB
{
	/// <summary>
	/// 解放処理
	/// </summary>
	public override void Release()
	{
		NADebug.Log("SetAddressInterface_Release");
	}

	/// <summary>
	/// <para>リクエスト用データの作成</para>
	/// </summary>
	/// <param name="mailAdress">ユーザーのメールアドレス</param>
	/// <param name="mailMagazineFlg">メールマガジン配信フラグ（0:配信しない, 1:配信する）</param>
	public void Command(string mailAdress, int mailMagazineFlg)
	{
		// An empty or null address is sent unchanged, giving "&address=" with no value.
		if (!string.IsNullOrEmpty(mailAdress))
		{
			// Every UTF-8 byte is percent-encoded, including plain ASCII. For example, "a@b" gives
			// bytes 61 40 62, then "61-40-62", then "%61%40%62".
			byte[] bytes = Encoding.UTF8.GetBytes(mailAdress);
			mailAdress = BitConverter.ToString(bytes);
			mailAdress = "%" + mailAdress.Replace("-", "%");
		}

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

		// メールアドレス
		prm += "&address=" + mailAdress;

		// メールマガジン配信フラグ
		prm += "&magflg=" + mailMagazineFlg;

		m_command = "setAddress.nhn?" + prm;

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
		
		// No fields are read from the response beyond what the base class handles.
		base.ConvertData(table);
	}
}
