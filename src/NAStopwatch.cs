/*
 * Times code with a System.Diagnostics stopwatch that starts on construction and registers with
 * NASWMgr, whose draw pass calls Update and then DrawGUILabel.
 */
using UnityEngine;
using System.Diagnostics;

public class NAStopwatch
{
	const float FPS = 60.0f;
	string m_tag;
	GUIStyle m_style = new GUIStyle();
	Stopwatch m_sw = new Stopwatch();
	float m_time;
	int m_rate;

	protected NAStopwatch() {}
	public NAStopwatch(string tag)
	{
		m_tag = tag;
		m_style.normal.textColor = Color.black;
		NASWMgr.AddNAStopwatch(this);
		m_sw.Start();
	}

	public string Tag
	{
		get {return m_tag;}
	}
	
	~NAStopwatch()
	{
		m_style = null;
		m_sw = null;
	}

	/// <summary>
	/// 計測スタート.
	/// </summary>
	public void Restart()
	{
		m_sw.Reset();
		m_sw.Start();
	}

	/// <summary>
	/// 計測スタート.
	/// </summary>
	public void Start()
	{
		m_sw.Start();
	}

	/// <summary>
	/// 計測リセット.
	/// </summary>
	public void Reset()
	{
		m_sw.Reset();
	}

	/// <summary>
	/// 計測終了.
	/// </summary>
	public void Stop()
	{
		m_sw.Stop();
	}
	
	public void Update()
	{
		m_time = m_sw.ElapsedMilliseconds / 1000.0f;
		// Rate is elapsed time as a percent of one 60 FPS frame: 25 ms gives 2.5 / (1/60) = 150.
		m_rate = (int)((m_time * 100.0f) / ( 1 / FPS));
	}

	/// <summary>
	/// GUIの表示を行います.
	/// </summary>
	public void DrawGUILabel(Rect rect)
	{
		// Time comes straight from Elapsed, while Rate holds the value from the last Update.
		string str = m_tag + ", Time:" + m_sw.Elapsed + ", Rate:" + m_rate + "%";
		GUI.Label(rect, str, m_style);
	}
}
