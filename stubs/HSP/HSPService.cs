// Stand-in for the HSP SDK (the sign-in, social and payment service's Unity plugin): the service's
// side, held in this process. One member signs in, with the member number and ticket of the
// settings HSP_MEMBER_NO and HSP_TICKET (defaults: a number and a ticket of no real account) and
// the age of HSP_MEMBER_AGE (HSP_MAINTENANCE=1 makes sign-in answer that the service is under
// maintenance), or of the transfer code typed on the code page (HSPUtil.cs) for the rest of the run;
// what the calls set is kept for the later calls, and every answer comes back on a later frame,
// when the host's frame tick (UnityEngine.Host.FrameTick) runs the queue.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.ExceptionServices;

// The service's replies: a call that takes a callback is answered on the frame after the next one.
internal static class HSPAnswer
{
	class Entry
	{
		public int		m_due;
		public Action	m_answer;
	}

	static List<Entry>	m_queue = new List<Entry>();
	static int			m_frame;

	static HSPAnswer()
	{
		UnityEngine.Host.FrameTick += Tick;
	}

	internal static void Later(Action answer)
	{
		m_queue.Add(new Entry { m_due = m_frame + 2, m_answer = answer });
	}

	// A callback that throws does not stop the others; the first exception goes on to the host,
	// which reports it as Unity reports an exception in a message.
	static void Tick()
	{
		m_frame++;
		List<Entry> due = m_queue.FindAll(e => e.m_due <= m_frame);
		m_queue.RemoveAll(e => e.m_due <= m_frame);
		ExceptionDispatchInfo thrown = null;
		foreach (Entry e in due) {
			try {
				e.m_answer();
			} catch (Exception ex) {
				if (thrown == null) {
					thrown = ExceptionDispatchInfo.Capture(ex);
				}
			}
		}
		if (thrown != null) {
			thrown.Throw();
		}
	}
}

// One member's record, kept from its first sign-in until it withdraws.
internal class HSPMemberData
{
	public long		m_memberNo;
	public string	m_nickname;
	public HSPDetailedProfile.HSPGender m_gender = HSPDetailedProfile.HSPGender.UNKNOWN;
	public string	m_todayWords;
	public int		m_age;
	public DateTime	m_lastLogin;
	public List<string> m_idpIds = new List<string>();
	public List<HSPCore.HSPMappingType> m_mappings = new List<HSPCore.HSPMappingType>();
}

// The members the service knows and the one signed in now.
internal static class HSPMember
{
	const long		DEFAULT_MEMBER_NO	= 10000001;			// 実在しない会員番号
	const string	DEFAULT_TICKET		= "STANDIN-TICKET";
	const int		DEFAULT_AGE			= 20;

	// A transfer code names its member (the service keeps nothing between runs): this prefix, then
	// the member number.
	const string	TRANSFER_PREFIX		= "TC";

	static Dictionary<long, HSPMemberData> m_members = new Dictionary<long, HSPMemberData>();
	static HSPMemberData	m_current;
	static long				m_transferred;		// the member a transfer code moved this device to, else 0
	static string			m_ticket;
	static string			m_loginType;

	internal static bool IsLoggedIn { get { return m_current != null; } }
	internal static HSPMemberData Current { get { return m_current; } }
	internal static string Ticket { get { return m_ticket; } }
	internal static string LoginType { get { return m_loginType; } }

	internal static HSPMemberData Find(long memberNo)
	{
		HSPMemberData data;
		m_members.TryGetValue(memberNo, out data);
		return data;
	}

	internal static long FindByIdpId(string idpId)
	{
		foreach (HSPMemberData data in m_members.Values) {
			if (data.m_idpIds.Contains(idpId)) {
				return data.m_memberNo;
			}
		}
		return 0;
	}

	// Signs in the member of the settings; the login type names the IDP account it came with.
	internal static HSPResult LogIn(string loginType)
	{
		if (Setting("HSP_MAINTENANCE") == "1") {
			return HSPResult.Fail(HSPResultCode._HSP_ERROR_SERVICE_MAINTENANCE, "Service is under maintenance.");
		}
		long memberNo = m_transferred;
		if (memberNo == 0 && (!long.TryParse(Setting("HSP_MEMBER_NO"), out memberNo) || memberNo <= 0)) {
			memberNo = DEFAULT_MEMBER_NO;
		}
		int age;
		if (!int.TryParse(Setting("HSP_MEMBER_AGE"), out age)) {
			age = DEFAULT_AGE;
		}
		HSPMemberData data = Find(memberNo);
		if (data == null) {
			data = new HSPMemberData();
			data.m_memberNo = memberNo;
			m_members[memberNo] = data;
		}
		data.m_age = age;
		data.m_lastLogin = DateTime.Now;
		string idpId = loginType + ":" + memberNo;
		if (!data.m_idpIds.Contains(idpId)) {
			data.m_idpIds.Add(idpId);
		}
		m_current = data;
		m_ticket = string.IsNullOrEmpty(Setting("HSP_TICKET")) ? DEFAULT_TICKET : Setting("HSP_TICKET");
		m_loginType = loginType;
		return HSPResult.Success();
	}

	internal static string TransferCode()
	{
		return TRANSFER_PREFIX + m_current.m_memberNo;
	}

	// False for a code of no member.
	internal static bool Transfer(string code)
	{
		long memberNo;
		if (code == null || !code.StartsWith(TRANSFER_PREFIX) || !long.TryParse(code.Substring(TRANSFER_PREFIX.Length), NumberStyles.None, CultureInfo.InvariantCulture, out memberNo) || memberNo <= 0) {
			return false;
		}
		m_transferred = memberNo;
		return true;
	}

	internal static void LogOut()
	{
		m_current = null;
		m_ticket = null;
		m_loginType = null;
	}

	// The member is forgotten, as the service deletes a withdrawn account.
	internal static void Withdraw()
	{
		m_members.Remove(m_current.m_memberNo);
		LogOut();
	}

	internal static HSPResult NotLoggedIn()
	{
		return HSPResult.Fail(HSPResultCode._HSP_ERROR_NOT_LOGGED_IN, "Not logged in.");
	}

	static string Setting(string name)
	{
		return Environment.GetEnvironmentVariable(name);
	}
}
