/*
 * Sends a story purchase through "buyStory.nhn" with the story id and sale type, then reads the
 * response into one StoryBuyReturnValue. ConvertData always creates a fresh result object, even
 * when the response has none of the expected keys. The "user" table supplies silver, the "story"
 * table supplies the story fields, and "missionlist" supplies the mission ids. Story fields that
 * are absent keep their defaults: -1 for the four numeric fields set in the constructor, and null
 * for label. When the "story" table itself is absent, storyid is null too. silver is 0 when "user"
 * is missing. Param returns the object from the latest response, or null before any response and
 * after Release.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ストーリー購入結果を保持するクラス（やり取り用）
/// </summary>
public class StoryBuyInterface : NADB
{

	/// <summary>
	/// ストーリー購入結果の情報
	/// </summary>
	public class StoryBuyReturnValue
	{
		/// <summary>所持々</summary>
		public int silver;
		/// <summary>ストーリーID</summary>
		public string storyid;
		/// <summary>購入後の購入種別</summary>
		public int possessiontype;
		/// <summary>販売の状態</summary>
		public int selltype;
		/// <summary>定価々</summary>
		public int listprice;
		/// <summary>購入に要した々</summary>
		public int price;
		/// <summary>ストーリー名</summary>
		public string label;
		/// <summary>ミッションIDリスト</summary>
		public List<int> missionIDList;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public StoryBuyReturnValue()
		{
			// -1 marks "not present in the response", which lets callers tell a missing value
			// apart from a real 0.
			possessiontype = -1;
			selltype = -1;
			listprice = -1;
			price = -1;
		}
	}
	
	/// <summary>パラメーター</summary>
	private StoryBuyReturnValue m_param;

	/// <summary>
	/// 解放処理
	/// </summary>
	public override void Release()
	{
		// The debug line is logged only when there was a result to release.
		if (m_param != null)
		{			
			// ミッションIDリスト
			if (m_param.missionIDList != null)
			{
				// The mission list is cleared before the result is dropped, so a caller holding it
				// sees it emptied.
				m_param.missionIDList.Clear();
			}
			m_param = null;

			NADebug.Log("StoryBuyInterface_Release");
		}
	}

	/// <summary>
	/// <para>リクエストデータの作成</para>
	/// </summary>
	/// <param name="storyid">ストーリーID</param>
	/// <param name="selltype">販売区分</param>
	public void Command(string storyid, int selltype)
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
		// 販売区分
		prm += "&selltype=" + selltype;

		// Besides the common parameters, only storyid and selltype are added, both appended as
		// given.
		m_command = "buyStory.nhn?" + prm;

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
		
		base.ConvertData(table);

		// Created before any key is checked, so Param() is non-null after any response, however
		// sparse it is.
		m_param = new StoryBuyReturnValue();

		// ユーザー情報取得
		if (table["user"] != null)
		{
			// A "user" value that is not a Hashtable is skipped, and silver stays 0.
			Hashtable userjson = table["user"] as Hashtable;

			if (userjson != null)
			{
				// 所持々
				m_param.silver = Convert.ToInt32(userjson["silver"]);
			}
		}

		// ストーリー情報取得
		if (table["story"] != null)
		{
			Hashtable storyjson = table["story"] as Hashtable;

			// storyid is read without a presence check, so a story table missing it throws
			// NullReferenceException. The other story fields are each guarded.
			if (storyjson != null)
			{
				// ストーリーID
				m_param.storyid = storyjson["storyid"].ToString();
				// 購入後の購入種別
				if (storyjson["possessiontype"] != null)
				{
					m_param.possessiontype = Convert.ToInt32(storyjson["possessiontype"]);

				}

				// 販売状態
				if (storyjson["selltype"] != null)
				{
					m_param.selltype = Convert.ToInt32(storyjson["selltype"]);
				}
				
				// 定価
				if (storyjson["listprice"] != null)
				{
					m_param.listprice = Convert.ToInt32(storyjson["listprice"]);
				}
				
				// 購入に要した
				if (storyjson["price"] != null)
				{
					m_param.price = Convert.ToInt32(storyjson["price"]);
				}

				// ストーリー名
				if (storyjson["label"] != null)
				{
					m_param.label = storyjson["label"].ToString();
				}
			}
		}

		// ミッション情報取得
		ArrayList missionjson = table["missionlist"] as ArrayList;

		// missionIDList stays null when "missionlist" is absent, rather than becoming an empty
		// list.
		if (missionjson != null)
		{
			m_param.missionIDList = new List<int>();

			// データを取得
			foreach (Hashtable tb in missionjson)
			{
				// ミッションID
				int i = Convert.ToInt32(tb["missionid"]);
				// A missing "missionid" converts to 0 through Convert.ToInt32 and is still added.
				m_param.missionIDList.Add(i);
			}
		}
	}
	
	/// <summary>
	/// <para>購入結果の取得</para>
	/// </summary>
	/// <returns>購入リザルト情報</returns>
	public StoryBuyReturnValue Param()
	{
		return m_param;
	}
}
