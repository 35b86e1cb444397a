// Stand-in for the HSP SDK (the sign-in, social and payment service's Unity plugin): the core, its
// results and service properties. Sign-in answers from the member of the settings (HSPService.cs),
// on a later frame.
using System.Collections.Generic;

public class HSPResult
{
	int		m_code;
	string	m_message;

	HSPResult(int code, string message)
	{
		m_code = code;
		m_message = message;
	}

	internal static HSPResult Success()
	{
		return new HSPResult(HSPResultCode._HSP_SUCCESS, "Success");
	}

	internal static HSPResult Fail(int code, string message)
	{
		return new HSPResult(code, message);
	}

	public bool IsSuccess()
	{
		return m_code == HSPResultCode._HSP_SUCCESS;
	}

	public int GetCode()
	{
		return m_code;
	}

	// The stand-in's errors have no finer cause than their code.
	public int GetDetailCode()
	{
		return 0;
	}

	public string GetMessage()
	{
		return m_message;
	}
}

public class HSPResultCode
{
	internal const int _HSP_SUCCESS						= 0x0;
	internal const int _HSP_ERROR_NOT_LOGGED_IN			= 0x10;
	internal const int _HSP_ERROR_INVALID_PARAMETER		= 0x11;
	internal const int _HSP_ERROR_NOT_FOUND				= 0x12;
	internal const int _HSP_ERROR_NOT_SUPPORTED			= 0x13;
	internal const int _HSP_ERROR_ALREADY_EXISTS		= 0x14;
	internal const int _HSP_ERROR_LIMIT_EXCEEDED		= 0x15;
	internal const int _HSP_ERROR_PAYMENT_UNPAID		= 0x20;
	public const int _HSP_ERROR_EXIST_SAME_IDP_MAPPING	= 0x30;
	public const int _HSP_ERROR_SERVICE_MAINTENANCE		= 0x40;
}

public class HSPConfiguration
{
	// The app's own HSP settings, used by CreateInstance() without arguments.
	internal const int		GAME_NO			= 10242;
	internal const string	GAME_ID			= "YOUR_GAME_ID";
	internal const string	GAME_VERSION	= "1.0.0";

	public static object LogLevel { get { return "DEBUG"; } }
	public static object LaunchingZone { get { return "STANDIN"; } }
	// The stand-in launches inside this process and reaches no server.
	public static object LaunchingAddress { get { return "in-process"; } }
	public static object MarketCode { get { return "GOOGLE"; } }
}

public class HSPCore
{
	public enum HSPOAuthProviderType
	{
		ONE_ID,
		ONE,
		NELO,
		NLOGIN,
	}

	public enum HSPMappingType
	{
		HSP_IDP_MAP_NONE,
		HSP_IDP_MAP_HANGAME,
		HSP_IDP_MAP_FACEBOOK,
		GOOGLE_PLAY_GAMES_SERVICE,
		ONE_ID,
		OAUTH_ONE,
	}

	public interface HSPLoginCB
	{
		void OnLogin(HSPResult result, bool isPlayable);
	}

	public interface HSPLogoutCB
	{
		void OnLogout(HSPResult result);
	}

	public interface HSPReMappingAndMemberNoCB
	{
		void OnIdpIDMap(HSPResult result, long prevMemberNo);
	}

	public interface HSPRequestMappingToAccountCB
	{
		void OnIdpIDMap(HSPResult result);
	}

	public interface HSPWithdrawAccountCB
	{
		void OnAccountWithdraw(HSPResult result);
	}

	static HSPCore	m_instance;

	int		m_gameNo;
	string	m_gameID;
	string	m_gameVersion;
	HSPServiceProperties m_properties = new HSPServiceProperties();

	HSPCore(int gameNo, string gameID, string gameVersion)
	{
		m_gameNo = gameNo;
		m_gameID = gameID;
		m_gameVersion = gameVersion;
	}

	public static bool CreateInstance()
	{
		return CreateInstance(HSPConfiguration.GAME_NO, HSPConfiguration.GAME_ID, HSPConfiguration.GAME_VERSION);
	}

	// One instance per process: a second call for the same game keeps it, another game's fails.
	public static bool CreateInstance(int gameNo, string gameID, string gameVersion)
	{
		if (m_instance == null) {
			m_instance = new HSPCore(gameNo, gameID, gameVersion);
		}
		return m_instance.m_gameNo == gameNo && m_instance.m_gameID == gameID;
	}

	public static HSPCore GetInstance()
	{
		return m_instance;
	}

	public static bool IsLoggedIn
	{
		get { return HSPMember.IsLoggedIn; }
	}

	public int GetGameNo()
	{
		return m_gameNo;
	}

	public string GetGameID()
	{
		return m_gameID;
	}

	public string GetGameVersion()
	{
		return m_gameVersion;
	}

	public long GetMemberNo()
	{
		return HSPMember.IsLoggedIn ? HSPMember.Current.m_memberNo : 0;
	}

	public string GetTicket()
	{
		return HSPMember.Ticket;
	}

	public string GetLoginType()
	{
		return HSPMember.LoginType;
	}

	public HSPServiceProperties GetServiceProperties()
	{
		return m_properties;
	}

	public void Login(HSPOAuthProviderType providerType, HSPLoginCB cb, string option)
	{
		Login(providerType.ToString(), cb);
	}

	public void Login(bool manualLogin, HSPLoginCB cb)
	{
		Login(manualLogin, cb, null);
	}

	// Without a provider the member comes with its HSP account.
	public void Login(bool manualLogin, HSPLoginCB cb, string option)
	{
		Login("HSP", cb);
	}

	void Login(string loginType, HSPLoginCB cb)
	{
		HSPAnswer.Later(() => {
			HSPResult result = HSPMember.LogIn(loginType);
			if (cb != null) {
				cb.OnLogin(result, result.IsSuccess());
			}
		});
	}

	public void Logout(HSPLogoutCB cb)
	{
		HSPAnswer.Later(() => {
			HSPResult result = HSPMember.IsLoggedIn ? HSPResult.Success() : HSPMember.NotLoggedIn();
			HSPMember.LogOut();
			cb.OnLogout(result);
		});
	}

	public void WithdrawAccount(HSPWithdrawAccountCB cb)
	{
		HSPAnswer.Later(() => {
			if (!HSPMember.IsLoggedIn) {
				cb.OnAccountWithdraw(HSPMember.NotLoggedIn());
				return;
			}
			HSPMember.Withdraw();
			cb.OnAccountWithdraw(HSPResult.Success());
		});
	}

	public void RequestMappingToAccount(HSPMappingType type, HSPRequestMappingToAccountCB cb)
	{
		HSPAnswer.Later(() => {
			long prevMemberNo;
			cb.OnIdpIDMap(Map(type, false, out prevMemberNo));
		});
	}

	public void RequestMappingToAccount(HSPMappingType type, bool overwrite, HSPReMappingAndMemberNoCB cb)
	{
		HSPAnswer.Later(() => {
			long prevMemberNo;
			HSPResult result = Map(type, overwrite, out prevMemberNo);
			cb.OnIdpIDMap(result, prevMemberNo);
		});
	}

	// Links an IDP account to the member; one already linked is kept unless overwritten.
	static HSPResult Map(HSPMappingType type, bool overwrite, out long prevMemberNo)
	{
		prevMemberNo = 0;
		if (!HSPMember.IsLoggedIn) {
			return HSPMember.NotLoggedIn();
		}
		if (type == HSPMappingType.HSP_IDP_MAP_NONE) {
			return HSPResult.Fail(HSPResultCode._HSP_ERROR_INVALID_PARAMETER, "No IDP to map.");
		}
		HSPMemberData data = HSPMember.Current;
		if (data.m_mappings.Contains(type) && !overwrite) {
			prevMemberNo = data.m_memberNo;
			return HSPResult.Fail(HSPResultCode._HSP_ERROR_EXIST_SAME_IDP_MAPPING, "The IDP account is already mapped.");
		}
		if (!data.m_mappings.Contains(type)) {
			data.m_mappings.Add(type);
			data.m_idpIds.Add(type + ":" + data.m_memberNo);
		}
		return HSPResult.Success();
	}
}

public class HSPServiceProperties
{
	public enum HSPWebName
	{
		SMART_TERM,
		USER_PERSONAL_INFO_COLLECTION,
		CONNECTION_PLUGIN_CONSENT_TERMS,
		NOTICE_PERSONALINFO_URL,
		CUSTOMER_CENTER,
		PERSONAL_INFO_COLLECTION_AGREEMENT,
	}

	public interface HSPLoadServicePropertiesCB
	{
		void OnServicePropertiesLoad(HSPResult result);
	}

	bool	m_loaded;

	public void LoadServiceProperties(HSPLoadServicePropertiesCB cb)
	{
		HSPAnswer.Later(() => {
			m_loaded = true;
			cb.OnServicePropertiesLoad(HSPResult.Success());
		});
	}

	// Known once loaded; the pages live on the stand-in's own address.
	public string GetWebURL(HSPWebName name)
	{
		if (!m_loaded) {
			return null;
		}
		return "https://hsp.example/web/" + name.ToString().ToLower();
	}
}
