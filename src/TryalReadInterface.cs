/*
 * Builds the tryalReadEnd request for a story, chapter, part and try count, and reads the mission
 * IDs listed in the reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ステージ／章／話 の確認取得IFクラス
/// </summary>
public class TryalReadInterface : NADB
{
	/// <summary>
	/// リザルト用ミッションリスト
	/// </summary>
	public List<int> missionIDList;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public TryalReadInterface() {}
	
	/// <summary>
	/// リリース
	/// </summary>
	public override void Release()
	{
		// The list object is kept and only emptied.
		if(missionIDList != null){
			missionIDList.Clear();	
		}
		NADebug.Log("TryalReadInterface_Release");
	}
	
	/// <summary>
	/// コマンド設定
	/// </summary>
	public void Command(string storyid, int chapterno, int partno, int tryalcnt)
	{
		// Query values are joined as they stand, without URL encoding.
		string param = "uid=" + DataBase.Inst().Login().UID() +
			           "&ticket=" + NAHsp.GetTicket() +
			           "&appver=" + PrileLin.NAFileSave.Inst().Version().app +
			           "&dataver=" + PrileLin.NAFileSave.Inst().Version().file +
			           "&os=" + DBGDefine.OS +
					   "&s=" + DBGDefine.CODING +
					   "&storyid=" + storyid +
					   "&chapterno=" + chapterno +
					   "&partno=" + partno +
					   "&tryalcnt=" + tryalcnt;
		
		m_command = "tryalReadEnd.nhn?" + param;
		m_appUrl = string.Empty;
		m_gameUrl = string.Empty;
		m_fileUrl = string.Empty;
	}
	
	public override string Command()
	{
		return m_command;
	}

	/// <summary>
	/// 取得データをコンバート
	/// </summary>
	public override void ConvertData(Hashtable table)
	{
		// Release empties the previous list first; when the reply has no missionlist, the emptied
		// list stays rather than becoming null.
		Release();
		
		base.ConvertData(table);
		
		ArrayList missionlist = table["missionlist"] as ArrayList;
		if(missionlist != null){
			// A fresh list replaces the old one whenever missionlist is present, even if it is
			// empty.
			missionIDList = new List<int>();
			foreach (Hashtable hash in missionlist)
			{
				// A missing missionid converts to 0.
				int missionid = System.Convert.ToInt32(hash["missionid"]);
				missionIDList.Add(missionid);
			}	
		}
	}
}
