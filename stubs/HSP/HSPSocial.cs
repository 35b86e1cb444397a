// Stand-in for the HSP SDK (the sign-in, social and payment service's Unity plugin): IDP accounts
// and IDP friends. A member's IDP IDs are the accounts it signed in with or mapped (HSPService.cs);
// the stand-in reaches no IDP, so it holds no IDP friends.
using System.Collections.Generic;

public class HSPSocial
{
	public enum GlobalIdp
	{
		FACEBOOK,
		GOOGLE_PLUS,
	}

	public interface HSPQueryHSPMemberNosCB
	{
		void onHSPMemberNosReceive(Dictionary<string, long> memberNoDic, HSPResult result);
	}

	public interface HSPQueryIdpIdsCB
	{
		void onOauthIDsReceive(Dictionary<long, string> IdpIdDic, HSPResult result);
	}

	public interface HSPLoadFriendsCB
	{
		void onCompletion(List<SocialFriendProfile> friendProfileList, HSPResult result);
	}

	// IDP IDs that no member signed in with are left out.
	public static void QueryHSPMemberNos(List<string> idpIds, HSPQueryHSPMemberNosCB cb)
	{
		HSPAnswer.Later(() => {
			Dictionary<string, long> dic = new Dictionary<string, long>();
			foreach (string idpId in idpIds) {
				long memberNo = HSPMember.FindByIdpId(idpId);
				if (memberNo != 0) {
					dic[idpId] = memberNo;
				}
			}
			cb.onHSPMemberNosReceive(dic, HSPResult.Success());
		});
	}

	public static void QueryIdpIds(List<long> memberNos, HSPQueryIdpIdsCB cb)
	{
		HSPAnswer.Later(() => {
			Dictionary<long, string> dic = new Dictionary<long, string>();
			foreach (long memberNo in memberNos) {
				HSPMemberData data = HSPMember.Find(memberNo);
				if (data != null && data.m_idpIds.Count > 0) {
					dic[memberNo] = data.m_idpIds[0];
				}
			}
			cb.onOauthIDsReceive(dic, HSPResult.Success());
		});
	}

	public static void LoadFriends(GlobalIdp idp, int index, int count, HSPLoadFriendsCB cb)
	{
		HSPAnswer.Later(() => {
			HSPResult result = HSPMember.IsLoggedIn ? HSPResult.Success() : HSPMember.NotLoggedIn();
			cb.onCompletion(new List<SocialFriendProfile>(), result);
		});
	}
}

public class SocialFriendProfile
{
	string	m_socialId;
	string	m_nickname;
	string	m_photoUrl;

	public string GetSocialId()
	{
		return m_socialId;
	}

	public string GetSocialNickname()
	{
		return m_nickname;
	}

	public string GetSocialPhotoUrl()
	{
		return m_photoUrl;
	}

	public void Dispose()
	{
	}
}
