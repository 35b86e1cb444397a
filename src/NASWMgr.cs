/*
 * Keeps a shared list of stopwatches registered by their constructors and draws them as stacked
 * GUI labels, updating each one first.
 */
using UnityEngine;
using System.Collections.Generic;
using PrileLin;

public class NASWMgr
{
	static private List<NAStopwatch> m_list = new List<NAStopwatch>();

	static public void Clear()
	{
		m_list.Clear();
	}

	/// <summary>
	/// ストップウォッチ追加.
	/// </summary>
	static public void AddNAStopwatch(NAStopwatch sw)
	{
		m_list.Add(sw);
	}
	/// <summary>
	/// Draws the GU ILabel.
	/// </summary>
	static public void DrawGUILabel()
	{
		Rect rect = new Rect(120, 0, NAUtil.ScreenWidth(), 32);
		for (int i = 0; i < m_list.Count; i++)
		{
			NAStopwatch sw = m_list[i];
			sw.Update();
			sw.DrawGUILabel(rect);
			// Rows sit 14 pixels apart from y 0, so the third stopwatch is drawn at y 28.
			rect.y += 14;
		}
	}
}
