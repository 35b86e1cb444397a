/// <summary>
/// HSP SDK の窓口。ログイン・プロフィール・年齢確認は要求だけして、結果は毎フレーム Flg で見る。
/// HSP の画面（サポート、ヘルプ、プロフィール、引継ぎコード、Web）は開いている間 IS_HSP が立つ。
/// </summary>
public static class NAHsp
{
	const int		GAME_NO		= 10242;
	const string	GAME_ID		= "YOUR_GAME_ID";

	static bool		m_loginFlg;
	static bool		m_loginSuccessFlg;
	static int		m_loginCode;
	static string	m_memberNo	= string.Empty;
	static string	m_ticket;

	static bool		m_profileFlg;
	static bool		m_profileSuccessFlg;
	static string	m_sno		= string.Empty;

	static bool		m_checkendAge;
	static HSPUtil.HSPAgeRequirement	m_ageRequirement;

	// 初期化（二度目以降は同じインスタンスのまま）
	public static void Init()
	{
		HSPCore.CreateInstance(GAME_NO, GAME_ID, URLDefine.APP_VER);
	}

	/// <summary>
	/// Starts a login; LoginFlg turns true when the answer has come. The member number of the login
	/// before is kept as GameState's before-sno, so callers can tell a change of account.
	/// </summary>
	public static void Login()
	{
		GameState.SetBeforeSno(m_memberNo);
		m_loginFlg = false;
		m_loginSuccessFlg = false;
		if (HSPCore.GetInstance() == null) {
			// 未初期化ではログインできない
			m_loginFlg = true;
			return;
		}
		// The IDP's login view is needed only when no member is signed in yet.
		HSPCore.GetInstance().Login(!HSPCore.IsLoggedIn, new LoginCB(), null);
	}

	public static bool LoginFlg()
	{
		return m_loginFlg;
	}

	/// <summary>
	/// With log set, a failed login also writes its result code to the log.
	/// </summary>
	public static bool LoginSuccessFlg(bool log = false)
	{
		if (log && m_loginFlg && !m_loginSuccessFlg) {
			NADebug.Log("HSP login error:" + m_loginCode);
		}
		return m_loginSuccessFlg;
	}

	// A failed login keeps the member number and ticket of the last good one.
	class LoginCB : HSPCore.HSPLoginCB
	{
		public void OnLogin(HSPResult result, bool isPlayable)
		{
			m_loginCode = result.GetCode();
			m_loginSuccessFlg = result.IsSuccess() && isPlayable;
			if (m_loginSuccessFlg) {
				m_memberNo = HSPCore.GetInstance().GetMemberNo().ToString();
				m_ticket = HSPCore.GetInstance().GetTicket();
			}
			m_loginFlg = true;
		}
	}

	public static string GetTicket()
	{
		return m_ticket;
	}

	public static string GetMemberNo()
	{
		return m_memberNo;
	}

	// 最後のログインがメンテナンスで断られたか
	public static bool isMainte()
	{
		return m_loginCode == HSPResultCode._HSP_ERROR_SERVICE_MAINTENANCE;
	}

	// プロフィール取得開始
	public static void Profile()
	{
		m_profileFlg = false;
		m_profileSuccessFlg = false;
		HSPMyProfile.LoadMyProfile(new ProfileCB());
	}

	public static bool ProfileFlg()
	{
		return m_profileFlg;
	}

	public static bool ProfileSuccessFlg()
	{
		return m_profileSuccessFlg;
	}

	// プロフィールの会員番号
	public static string Sno()
	{
		return m_sno;
	}

	class ProfileCB : HSPMyProfile.HSPLoadMyProfileCB
	{
		public void OnMyProfileLoad(HSPMyProfile myProfile, HSPResult result)
		{
			m_profileSuccessFlg = result.IsSuccess();
			if (m_profileSuccessFlg) {
				m_sno = myProfile.GetMemberNo().ToString();
				myProfile.Dispose();
			}
			m_profileFlg = true;
		}
	}

	// HSP の画面
	public static void HspInfo()			{ Launch(HSPUiFactory.GetUiUri("supports.cscenter")); }
	public static void HspHelp()			{ Launch(HSPUiFactory.GetUiUri("supports.faq")); }
	public static void HspProfile()			{ Launch(HSPUiFactory.GetUiUri("profile")); }
	public static void DispCodePage()		{ Launch(HSPUiFactory.GetUiUri("transfercode.issue")); }
	public static void DispCodeChangePage()	{ Launch(HSPUiFactory.GetUiUri("transfercode.input")); }

	public static void WebView(string url)
	{
		HSPUiUri uri = HSPUiFactory.GetUiUri("webview");
		uri.SetParameter("weburl", url);
		Launch(uri);
	}

	static void Launch(HSPUiUri uri)
	{
		if (!HSPUiLauncher.GetInstance().Launch(uri)) {
			NADebug.Log("HSP view not launched");
		}
	}

	// HSP の画面が開いている間 true
	public static bool IS_HSP
	{
		get { return HSPUiLauncher.GetInstance().IsShowing(); }
	}

	/// <summary>
	/// 年齢確認のアラート。閉じると IS_CHECKEND_AGE が立ち、AgeReuirement に答えが入る。
	/// </summary>
	public static void AlertView()
	{
		m_checkendAge = false;
		HSPUtil.AlertViewWithAgeRequirement(new AgeCB());
	}

	public static HSPUtil.HSPAgeRequirement AgeReuirement()
	{
		return m_ageRequirement;
	}

	public static bool IS_CHECKEND_AGE
	{
		get { return m_checkendAge; }
		set { m_checkendAge = value; }
	}

	class AgeCB : HSPUtil.HSPAgeRequirementCB
	{
		public void onAgeRequirement(HSPUtil.HSPAgeRequirement ageRequirement)
		{
			m_ageRequirement = ageRequirement;
			m_checkendAge = true;
		}
	}
}
