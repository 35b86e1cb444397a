/*
 * Gates log output on per-category switches held by the scene instance whose Start ran last; until
 * some instance has started, the gated overloads print nothing.
 */
using UnityEngine;

public class NADebug : MonoBehaviour
{
	public enum LogUser
	{
		Default = 0,
		System,
		Database,
		Raldeto,
		Valreza,
		Num
	}
	/// <summary>
	/// One switch per LogUser value; Num only sizes the array, so a new category must go before it.
	/// </summary>
	public bool[] m_logSwitch = new bool[(int)LogUser.Num];

	private static NADebug m_gIns = null;
	
	public static void Log(object message)
	{
		//Logする場合は、NADebugを噛ませてください※緊急対応時を除く
	}

	public static void Log(object message, UnityEngine.Object context)
	{
		if (m_gIns == null)
		{
			return;
		}

		if (m_gIns.m_logSwitch[(int)LogUser.Default])
		{
			Debug.Log(message, context);
		}
	}

	public static void Log(LogUser user, object message)
	{
		if (m_gIns == null)
		{
			return;
		}

		if (m_gIns.m_logSwitch[(int)user])
		{
			Debug.Log(message);
		}
	}

	public static void Log(LogUser user, object message, UnityEngine.Object context)
	{
		if (m_gIns == null)
		{
			return;
		}

		if (m_gIns.m_logSwitch[(int)user])
		{
			Debug.Log(message, context);
		}
	}

	void Start()
	{
		m_gIns = this;
	}
}
