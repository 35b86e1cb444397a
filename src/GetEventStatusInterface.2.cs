/*
 * Fetches the status of one event by number through getEventStatus.privilix and parses the reply's
 * "event" table into an EventInfo. ConvertData drops the previous EventInfo at the start of each
 * call, so EventInfo() returns null when the latest reply had no "event" section.
 */
using System;
using System.Collections;
using UnityEngine;

//////////////////////////////////////////////////////////////
/// DBクラス
//////////////////////////////////////////////////////////////
public class GetEventStatusInterface : NADB
{
    //------------------------------------------------------.
    // メンバー.
	//------------------------------------------------------.
	EventInfo m_event = null;

	//------------------------------------------------------
    /// <summary>
    /// コンストラクタ
    /// </summary>
	//------------------------------------------------------
	public GetEventStatusInterface()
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
		// Release here only clears the reference and writes no log line.
		if (m_event != null) 
    	{
			m_event = null;
		}
    }
	//------------------------------------------------------
    /// <summary>
    /// コマンド
    /// </summary>
	//------------------------------------------------------
	public void Command(int evno)
	{	
		string para;
		// evno is sent in decimal as the "evno" parameter.
		para = "uid=" + DataBase.Inst().Login().UID()
			+ "&ticket=" + NAHsp.GetTicket()
			+ "&appver=" + PrileLin.NAFileSave.Inst().Version().app 
			+ "&dataver=" + PrileLin.NAFileSave.Inst().Version().file
			+ "&os=" + DBGDefine.OS + "&s=" + DBGDefine.CODING
            + "&evno=" + evno.ToString();

		m_command = "getEventStatus.privilix?" + para;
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

        Hashtable evtable = table [ "event" ] as Hashtable;
        if (evtable != null) {
        	m_event = new EventInfo();
			// Each field is set only when its text is non-empty; otherwise EventInfo keeps its
			// default for that field.
			if (!string.IsNullOrEmpty(evtable [ "name" ].ToString())){
				m_event.name    = evtable [ "name" ].ToString();
			}
			if (!string.IsNullOrEmpty(evtable [ "startdt" ].ToString())){
				// DateTime.Parse reads the text by the current culture's rules and throws
				// FormatException on text it cannot read.
				m_event.startdt    = DateTime.Parse(evtable [ "startdt" ].ToString());
			}
			if (!string.IsNullOrEmpty(evtable [ "enddt" ].ToString())){
				m_event.enddt    = DateTime.Parse(evtable [ "enddt" ].ToString());
			}
			if (!string.IsNullOrEmpty(evtable [ "point" ].ToString())){
				// point is parsed from its string form, so a value such as "150" becomes 150.
				m_event.point    = Convert.ToInt32(evtable [ "point" ].ToString());
			}
			if (!string.IsNullOrEmpty(evtable [ "url" ].ToString())){
				m_event.url    = evtable [ "url" ].ToString();
			}
        }
	}
	//------------------------------------------------------
    /// <summary>
    /// イベント情報を返す.
    /// </summary>
	//------------------------------------------------------
    public EventInfo EventInfo()
    {
       // Returns the stored object itself, so callers share it until the next ConvertData.
       return this.m_event;
    }
}
