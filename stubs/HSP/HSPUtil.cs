// Stand-in for the HSP SDK (the sign-in, social and payment service's Unity plugin): utilities,
// alert views, push setting, logs, promotions (CGP) and the UI launcher. Web pages and UI views
// are not shown: the launcher prints the address it would open, and the view counts as open until
// the next frame (the transfer code entry, until a code is typed). The alerts are answered by the
// signed-in member (HSPService.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class HSPUtil
{
	public enum HSPAgeRequirement
	{
		HSP_AGE_PERMISSION_NOT_REQUIRED,	// 年齢の回答なし
		HSP_AGE_UNDER_16,
		HSP_AGE_16_TO_19,
		HSP_AGE_20_AND_OVER,
	}

	public interface HSPAlertViewWithToastTermsCB
	{
		void onCheckResult(bool isAgree);
	}

	public interface HSPAgeRequirementCB
	{
		void onAgeRequirement(HSPAgeRequirement ageRequirement);
	}

	public interface HSPAddressBookInfoCB
	{
		void onReceive(List<HSPAddressBookPersonalInfo> addressBookPersonalInfos, HSPResult result);
	}

	public delegate void HSPCheckHangameUserAuthValidCB(HSPResult result, string lastAuthDate, bool isNeedUserAuth);

	const int	USER_AUTH_DAYS	= 30;		// 本人確認の有効日数

	public static string HSPUnitySdkVersion { get { return "stand-in"; } }
	public static string HSPNativeSdkVersion { get { return "none"; } }

	public static string GetSystemLanguageCode()
	{
		return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
	}

	public static string GetCountryCode()
	{
		return RegionInfo.CurrentRegion.TwoLetterISORegionName;
	}

	// This machine has no SIM, so no carrier.
	public static string GetCarrierName()
	{
		return string.Empty;
	}

	public static string GetCarrierCode()
	{
		return string.Empty;
	}

	public static string GetHangameUserAuthValidUrl()
	{
		if (!HSPMember.IsLoggedIn) {
			return null;
		}
		return "https://hsp.example/auth/valid?memberNo=" + HSPMember.Current.m_memberNo;
	}

	// The member reads the terms and agrees.
	public static void AlertViewWithToastTerms(HSPAlertViewWithToastTermsCB cb)
	{
		Debug.Log("HSP alert view: Toast terms");
		HSPAnswer.Later(() => cb.onCheckResult(true));
	}

	// The member answers with its age; without a member signed in the alert closes unanswered.
	public static void AlertViewWithAgeRequirement(HSPAgeRequirementCB cb)
	{
		Debug.Log("HSP alert view: age");
		HSPAnswer.Later(() => {
			HSPAgeRequirement requirement = HSPAgeRequirement.HSP_AGE_PERMISSION_NOT_REQUIRED;
			if (HSPMember.IsLoggedIn) {
				int age = HSPMember.Current.m_age;
				requirement = age < 16 ? HSPAgeRequirement.HSP_AGE_UNDER_16 : (age < 20 ? HSPAgeRequirement.HSP_AGE_16_TO_19 : HSPAgeRequirement.HSP_AGE_20_AND_OVER);
			}
			cb.onAgeRequirement(requirement);
		});
	}

	// The member's authentication is its last sign-in, valid for USER_AUTH_DAYS.
	public static void CheckHangameUserAuthValid(HSPCheckHangameUserAuthValidCB cb)
	{
		HSPAnswer.Later(() => {
			if (!HSPMember.IsLoggedIn) {
				cb(HSPMember.NotLoggedIn(), null, true);
				return;
			}
			DateTime last = HSPMember.Current.m_lastLogin;
			cb(HSPResult.Success(), last.ToString("yyyy-MM-dd HH:mm:ss"), (DateTime.Now - last).TotalDays > USER_AUTH_DAYS);
		});
	}

	// This machine has no address book.
	public static void QueryAddressBookInfos(HSPAddressBookInfoCB cb)
	{
		HSPAnswer.Later(() => cb.onReceive(new List<HSPAddressBookPersonalInfo>(), HSPResult.Success()));
	}
}

public class HSPAddressBookPersonalInfo
{
	string	m_name;
	string	m_phoneNo;

	public string GetName()
	{
		return m_name;
	}

	public string GetPhoneNo()
	{
		return m_phoneNo;
	}
}

public class HSPMessage
{
	public interface HSPSetPushNotificationCB
	{
		void OnPushNotificationSet(HSPResult result);
	}

	public static void SetPushNotification(bool enable, HSPSetPushNotificationCB cb)
	{
		HSPAnswer.Later(() => {
			if (!HSPMember.IsLoggedIn) {
				cb.OnPushNotificationSet(HSPMember.NotLoggedIn());
				return;
			}
			cb.OnPushNotificationSet(HSPResult.Success());
		});
	}
}

public class HSPBip
{
	public enum HSPNeloLogLevel
	{
		HSP_NELO_LOG_LEVEL_DEBUG,
	}

	// The log server is not reached: the line goes to the output.
	public static void ReportNeloLog(HSPNeloLogLevel level, string message)
	{
		Debug.Log("NELO " + level + ": " + message);
	}
}

public class HSPCGP
{
	public enum HSPShapeType
	{
		MAIN,
		FASHION,
		BUDDY,
	}

	public enum HSPPromotionState
	{
		NONE,
		POPUP,
		GIFT,
		EXIST,
	}

	public interface HSPCheckPromotionMapCB
	{
		void OnCheckPromotion(Dictionary<int, int> promotionStateMap, HSPResult result);
	}

	public interface HSPSendCustomDataCB
	{
		void OnSendCustomData(HSPResult result);
	}

	public class HSPPromotionItem
	{
		internal int	m_type;
		internal long	m_id;
		internal int	m_typeCode;
		internal int	m_rewardValue;
		internal string	m_bannerLandUrl;
		internal string	m_bannerPortUrl;
		internal string	m_buttonUrl;
		internal string	m_eventUrl;
		internal string	m_bubbleText;
		internal string	m_rewardCode;

		public int GetPromotionType() { return m_type; }
		public long GetPromotionId() { return m_id; }
		public int GetTypeCode() { return m_typeCode; }
		public int GetRewardValue() { return m_rewardValue; }
		public string GetPromotionBannerLandUrl() { return m_bannerLandUrl; }
		public string GetPromotionBannerPortUrl() { return m_bannerPortUrl; }
		public string GetButtonUrl() { return m_buttonUrl; }
		public string GetEventUrl() { return m_eventUrl; }
		public string GetBubbleText() { return m_bubbleText; }
		public string GetRewardCode() { return m_rewardCode; }
	}

	// The stand-in runs no promotions, so every shape has none; the custom data sent is kept.
	static Dictionary<string, long> m_customData = new Dictionary<string, long>();

	public static void CheckPromotion(HSPCheckPromotionMapCB cb)
	{
		HSPAnswer.Later(() => {
			Dictionary<int, int> map = new Dictionary<int, int>();
			foreach (HSPShapeType shape in Enum.GetValues(typeof(HSPShapeType))) {
				map[(int)shape] = (int)HSPPromotionState.NONE;
			}
			cb.OnCheckPromotion(map, HSPResult.Success());
		});
	}

	public static List<HSPPromotionItem> GetPromotionInfo(HSPShapeType shape)
	{
		return new List<HSPPromotionItem>();
	}

	public static void LaunchPromotion(HSPPromotionItem item)
	{
		Debug.Log("HSP UI: open " + item.m_eventUrl);
	}

	public static void LaunchPromotionListInWeb()
	{
		Debug.Log("HSP UI: open https://hsp.example/cgp/list?gameNo=" + (HSPCore.GetInstance() != null ? HSPCore.GetInstance().GetGameNo() : 0));
	}

	// No promotion was shown, so there is none to complete.
	public static void CompletePromotion(HSPPromotionItem item, bool isInstall)
	{
		Debug.Log("HSP CGP: complete promotion " + (item != null ? item.m_id.ToString() : "(none)"));
	}

	public static void SendCustomData(string key, long value, HSPSendCustomDataCB cb)
	{
		HSPAnswer.Later(() => {
			if (!HSPMember.IsLoggedIn) {
				cb.OnSendCustomData(HSPMember.NotLoggedIn());
				return;
			}
			m_customData[key] = value;
			cb.OnSendCustomData(HSPResult.Success());
		});
	}
}

public class HSPUiFactory
{
	public static HSPUiUri GetUiUri(string name)
	{
		return new HSPUiUri(name);
	}
}

public class HSPUiUri
{
	internal string m_name;
	internal List<KeyValuePair<string, string>> m_params = new List<KeyValuePair<string, string>>();

	internal HSPUiUri(string name)
	{
		m_name = name;
	}

	public void SetParameter(string key, string value)
	{
		m_params.RemoveAll(p => p.Key == key);
		m_params.Add(new KeyValuePair<string, string>(key, value));
	}

	internal string Param(string key)
	{
		return m_params.Find(p => p.Key == key).Value;
	}

	// A web view opens its weburl; every other view is a page of the service.
	internal string Address()
	{
		if (m_name == "webview") {
			return Param("weburl");
		}
		string query = string.Join("&", m_params.ConvertAll(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)).ToArray());
		return "https://hsp.example/ui/" + m_name + (query.Length > 0 ? "?" + query : string.Empty);
	}
}

public class HSPUiLauncher
{
	static HSPUiLauncher	m_instance = new HSPUiLauncher();

	bool	m_showing;

	public static HSPUiLauncher GetInstance()
	{
		return m_instance;
	}

	// Prints the address instead of showing it; the member closes the view a frame later. The
	// transfer code pages work: the issue page prints the member's code, the input page takes a code
	// on the keyboard and stays open until one is typed.
	public bool Launch(HSPUiUri uri)
	{
		string address = uri == null || string.IsNullOrEmpty(uri.m_name) ? null : uri.Address();
		if (string.IsNullOrEmpty(address)) {
			return false;
		}
		Debug.Log("HSP UI: open " + address);
		m_showing = true;
		if (uri.m_name == "transfercode.issue" && HSPMember.IsLoggedIn) {
			Debug.Log("HSP UI: transfer code " + HSPMember.TransferCode());
		}
		if (uri.m_name == "transfercode.input") {
			TransferInput(TouchScreenKeyboard.Open(string.Empty));
			return true;
		}
		HSPAnswer.Later(() => m_showing = false);
		return true;
	}

	// A typed code moves this device to the code's member from the next sign-in on.
	void TransferInput(TouchScreenKeyboard keyboard)
	{
		HSPAnswer.Later(() => {
			if (!keyboard.done) {
				TransferInput(keyboard);
				return;
			}
			Debug.Log("HSP UI: transfer code " + keyboard.text + (HSPMember.Transfer(keyboard.text) ? " accepted" : " not valid"));
			m_showing = false;
		});
	}

	public bool IsShowing()
	{
		return m_showing;
	}
}
