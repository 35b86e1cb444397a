/*
 * Measures wall-clock time since Initialize. Each Update snapshots DateTime.Now and the whole
 * seconds elapsed. The getters return those snapshots, so values stay fixed between Update calls
 * and the seconds count stays 0 until the first one.
 */
using UnityEngine;
using System;

public static class NARealTime
{
    public readonly static string FORMAT = "yyyy-MM-dd HH:mm:ss";
    static DateTime m_startUpTime;
    static DateTime m_nowTime;
    static TimeSpan m_ts;
    static long m_myRealtimeSinceStartup;
    public static bool Initialize()
    {
        m_startUpTime = DateTime.Now;
        m_nowTime = m_startUpTime;
        m_ts = m_nowTime - m_startUpTime;
        return true;
    }
    public static void Update()
    {
        m_nowTime = DateTime.Now;
        m_ts = m_nowTime - m_startUpTime;
        // The cast truncates toward zero, so 2.9 elapsed seconds reads as 2.
        m_myRealtimeSinceStartup = (long)m_ts.TotalSeconds;
    }
    public static long GetRealTimeSinceStartUp()
    {
        return m_myRealtimeSinceStartup;
    }
    public static DateTime GetNowTime()
    {
        return m_nowTime;
    }
    public static DateTime GetStartUpTime()
    {
        return m_startUpTime;
    }
    public static string DebugString()
    {
        return "Now:" + m_nowTime + ", StartTime:" + m_startUpTime + ", MyRealTime:" + m_myRealtimeSinceStartup;
    }
}
