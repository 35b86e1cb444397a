/*
 * Fetches event status from the server and keeps it as one calendar entry plus lists of event
 * gacha, event login bonus and mission records. Command() needs no arguments and rebuilds the
 * fixed request path on each call. When a reply arrives, ConvertData discards the previous
 * results, lets NADB record the reply codes and URLs, then fills each section that is present; a
 * missing section leaves its list empty. The getters return the live lists, which the next reply
 * clears and refills in place.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// データベースからイベント情報を取得するクラス.
/// </summary>
public class GetEventStatusInterface : NADB
{
    /// <summary>
    /// Filled from the reply's login object. After Release it is a fresh instance with zero times
    /// and null strings.
    /// </summary>
    public class EventCalenderInfo
    {
        public long m_CalenderStart;
        public long m_CalenderEnd;
        public string m_Caption;
        public string m_Image;
        public string m_Return;

    }

    /// <summary>
    /// One entry per gacha record. The reply nests records in groups, and ConvertData flattens all
    /// groups into one list.
    /// </summary>
    public class EventGachaInfo
    {
        public int m_Group;
        public int m_Id;
        public long m_StartDt;
        public long m_EndDt;
        /// <summary>
        /// Read from value2 in the reply, while m_Point comes from value1.
        /// </summary>
        public int m_Cnt;
        public int m_Point;
        public string m_Icon;
        public string m_Image;
        public int m_AllCnt;
        public string m_Title;
    }

    /// <summary>
    /// One ev_login element; m_ListImage comes from its image key.
    /// </summary>
    public class EventLoginInfo
    {
        public int m_Stampcnt;
        public string m_ListImage;
        public long m_GetStart;
        public long m_GetEnd;
        public long m_EventStart;
        public long m_EventEnd;
        public string m_Charaimg;
        public string m_Caption1;
        public string m_Caption2;
    }

    /// <summary>
    /// One mission with the conditions and rewards listed under it. Both lists start empty, so
    /// ConvertData can add to them directly.
    /// </summary>
    public class EventMissionInfo
    {
        public int m_Missionid;
        public long m_StartDt;
        public long m_EndDt;
        public List<EventConditionList> m_EventConditionList = new List<EventConditionList>();
        public List<EventRewardList> m_EventRewardList = new List<EventRewardList>();

        /// <summary>
        /// Empties both lists but keeps the list objects, so existing references stay valid and see
        /// no entries.
        /// </summary>
        public void Release()
        {
            if (m_EventConditionList != null)
            {
                for (int i = 0; i < m_EventConditionList.Count; i++)
                {
                    if (m_EventConditionList[i] != null)
                    {
                        m_EventConditionList[i] = null;
                    }
                }

                m_EventConditionList.Clear();
            }

            if (m_EventRewardList != null)
            {
                for (int i = 0; i < m_EventRewardList.Count; i++)
                {
                    if (m_EventRewardList[i] != null)
                    {
                        m_EventRewardList[i] = null;
                    }
                }

                m_EventRewardList.Clear();
            }
        }
    }

    public class EventConditionList
    {
        public int m_Conditiontype;
        public string m_Condition1;
        public string m_Condition2;
        public string m_Condition3;
    }

    public class EventRewardList
    {
        public string m_Image;
        public string m_Title;
        public string m_Caption1;
        public string m_Caption2;
        public string m_Url;
    }

    
    /// <summary>
    /// Never null: it is initialized here and replaced with a new instance by Release.
    /// </summary>
    private EventCalenderInfo m_EventCalender = new EventCalenderInfo();
    /// <summary>
    /// These lists are created once and only cleared, never replaced, so a list returned by a
    /// getter is the same object that ConvertData refills.
    /// </summary>
    private List<EventGachaInfo> m_EventGacha = new List<EventGachaInfo>();
    private List<EventLoginInfo> m_EventLogin = new List<EventLoginInfo>();
    private List<EventMissionInfo> m_EventMission = new List<EventMissionInfo>();

    public GetEventStatusInterface()
    {
    }

    /******************************************************************************/
    /// <summary>
    /// 処理終了
    /// </summary>
    /******************************************************************************/
    public override void Release()
	{
        // Runs at the start of each ConvertData, so results never mix two replies;
        // DataBase.Release also reaches it.
        m_EventCalender = new EventCalenderInfo();
        m_EventGacha.Clear();
        m_EventLogin.Clear();
        m_EventMission.Clear();
	}

    /// <summary>
    /// Common
    /// </summary>
    public override string Command()
    {
        // The request has no query parameters. Clearing the three URLs means they show only what
        // the next reply provides.
        m_command = "getEventStatus.nhn?";

        m_appUrl = string.Empty;
        m_gameUrl = string.Empty;
        m_fileUrl = string.Empty;

        return m_command;
    }

    /// <summary>
    /// Jsonからデータに変換
    /// </summary>
    /// <param name="Hashtable">変換するテーブル</param>
    public override void ConvertData(Hashtable table)
    {
        Release();

        base.ConvertData(table);

        // Login
        if(table[ "login"] != null)
        {
            // A login value that is not an object is ignored, and the fresh calendar from Release
            // stays. Inside the object, caption, image and return must be present, since ToString
            // is called on each.
            Hashtable loginTable = table[ "login"] as Hashtable;
            if (null != loginTable)
            {
                EventCalenderInfo calender = new EventCalenderInfo();
                calender.m_CalenderStart = Convert.ToInt64(loginTable[ "start_dt"]);
                calender.m_CalenderEnd = Convert.ToInt64(loginTable[ "end_dt"]);
                calender.m_Caption = loginTable[ "caption"].ToString();
                calender.m_Image = loginTable[ "image"].ToString();
                calender.m_Return = loginTable[ "return"].ToString();

                m_EventCalender = calender;
            }
        }

        //ガチャ
        if (table[ "gacha"] != null)
        {
            // gacha is an array of arrays; for example, [[a, b], [c]] yields three entries in the
            // order a, b, c.
            IList data = table[ "gacha"] as IList;
            if (null != data)
            {
                for (int x = 0; x < data.Count; x++)
                {
                    // Each group must itself be an array, because item is used without a null
                    // check.
                    IList item = data[x] as IList;

                    for (int i = 0; i < item.Count; i++)
                    {
                        // A record without icon, image or title cannot be read, since ToString is
                        // called on each. Missing numeric keys become 0 through Convert.
                        Hashtable table_item = item[i] as Hashtable;

                        EventGachaInfo eventGacha = new EventGachaInfo();
                        eventGacha.m_Group = Convert.ToInt32(table_item[ "gachagrp"]);
                        eventGacha.m_Id = Convert.ToInt32(table_item[ "id"]);
                        eventGacha.m_StartDt = Convert.ToInt64(table_item[ "start_dt"]);
                        eventGacha.m_EndDt = Convert.ToInt64(table_item[ "end_dt"]);
                        eventGacha.m_Cnt = Convert.ToInt32(table_item[ "value2"]);
                        eventGacha.m_Point = Convert.ToInt32(table_item[ "value1"]);
                        eventGacha.m_Icon = table_item[ "icon"].ToString();
                        eventGacha.m_Image = table_item[ "image"].ToString();
                        eventGacha.m_AllCnt = Convert.ToInt32(table_item[ "allcnt"]);
                        eventGacha.m_Title = table_item[ "title"].ToString();

                        m_EventGacha.Add(eventGacha);
                    }
                }
            }
        }

        //ログインボーナス
        if (table[ "ev_login"] != null)
        {
            IList data = table[ "ev_login"] as IList;
            if (null != data)
            {
                // Entries keep the reply's order. image, charaimg, caption1 and caption2 must be
                // present as strings.
                for (int i = 0; i < data.Count; i++)
                {
                    Hashtable table_item = data[i] as Hashtable;

                    EventLoginInfo eventLogin = new EventLoginInfo();
                    eventLogin.m_Stampcnt = Convert.ToInt32(table_item[ "stampcnt"]);
                    eventLogin.m_ListImage = table_item[ "image"].ToString();
                    eventLogin.m_GetStart = Convert.ToInt64(table_item[ "get_start_dt"]);
                    eventLogin.m_GetEnd = Convert.ToInt64(table_item[ "get_end_dt"]);
                    eventLogin.m_EventStart = Convert.ToInt64(table_item[ "ev_start_dt"]);
                    eventLogin.m_EventEnd = Convert.ToInt64(table_item[ "ev_end_dt"]);
                    eventLogin.m_Charaimg = table_item[ "charaimg"].ToString();
                    eventLogin.m_Caption1 = table_item[ "caption1"].ToString();
                    eventLogin.m_Caption2 = table_item[ "caption2"].ToString();

                    m_EventLogin.Add(eventLogin);
                }
            }
        }

        //ミッション
        if (table[ "mission"] != null)
        {
            IList data = table[ "mission"] as IList;
            if (null != data)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    Hashtable table_item = data[i] as Hashtable;

                    EventMissionInfo eventMission = new EventMissionInfo();
                    eventMission.m_Missionid = Convert.ToInt32(table_item[ "missionid"]);
                    eventMission.m_StartDt = Convert.ToInt32(table_item[ "start_dt"]);
                    eventMission.m_EndDt = Convert.ToInt32(table_item[ "end_dt"]);

                    //条件
                    if (table_item["condition"] != null)
                    {
                        // When present, condition must be an array. Each element adds one entry
                        // holding its mission_type and three condition strings.
                        IList item = table_item[ "condition"] as IList;

                        for (int j = 0; j < item.Count; j++)
                        {
                            Hashtable table_cond = item[j] as Hashtable;
                            EventConditionList cond = new EventConditionList();
                            cond.m_Conditiontype = Convert.ToInt32(table_cond[ "mission_type"]);
                            cond.m_Condition1 = table_cond[ "condition1"].ToString();
                            cond.m_Condition2 = table_cond[ "condition2"].ToString();
                            cond.m_Condition3 = table_cond[ "condition3"].ToString();

                            eventMission.m_EventConditionList.Add(cond);
                        }
                    }

                    //リワード
                    if (table_item[ "reward"] != null)
                    {
                        // Rewards are read the same way, and all five reward keys must be present.
                        IList item = table_item[ "reward"] as IList;

                        for (int j = 0; j < item.Count; j++)
                        {
                            Hashtable table_reward = item[j] as Hashtable;
                            EventRewardList reward = new EventRewardList();

                            reward.m_Image = table_reward[ "reward_img"].ToString();
                            reward.m_Title = table_reward[ "reward_title"].ToString();
                            reward.m_Caption1 = table_reward[ "reward_caption1"].ToString();
                            reward.m_Caption2 = table_reward[ "reward_caption2"].ToString();
                            reward.m_Url = table_reward[ "url"].ToString();

                            eventMission.m_EventRewardList.Add(reward);
                        }
                    }

                    m_EventMission.Add(eventMission);
                }
            }
        }

	}

    public EventCalenderInfo GetEventCalender()
    {
        return m_EventCalender;
    }

    public List<EventGachaInfo> GetEventGacha()
    {
        // Returns the live list rather than a copy, so its contents change on the next ConvertData
        // or Release.
        return m_EventGacha;
    }

    public List<EventLoginInfo> EventLogin()
    {
        return m_EventLogin;
    }

    public List<EventMissionInfo> EventMission()
    {
        return m_EventMission;
    }
}
