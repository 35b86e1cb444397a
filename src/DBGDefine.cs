/// <summary>
/// Debug switches and fixed identifiers for the example build.
/// </summary>
public static class DBGDefine
{
	// リリースフラグ
#if DEBUG_TOP
	public static readonly bool RELEASE_FLAG = false;
#else
	public static readonly bool RELEASE_FLAG = true;
#endif
	// O.S.
	public static readonly string OS = "Android";
	// システムNO
	public static string SNO = "123456789";
	public static string CODING = "1";
	public static bool DISPLAY_SYSLOG = false;

	private static string m_loginID = "100000001";
	
	/// <summary>
	/// Read-only; the value can only be changed in this file.
	/// </summary>
	public static string LOGIN_ID
	{
		get { return m_loginID; }
	}
}
