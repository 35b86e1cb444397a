// Stand-in for the HSP SDK (the sign-in, social and payment service's Unity plugin): profiles. They
// are the records of the members that signed in (HSPService.cs), with what the reports set.
using System.Collections.Generic;
using UnityEngine;

public class HSPProfile
{
	public interface HSPLoadProfilesCB
	{
		void OnProfilesLoad(List<HSPProfile> profiles, HSPResult result);
	}

	public interface HSPLoadDetailedProfileCB
	{
		void OnDetailedProfileLoad(HSPDetailedProfile detailedProfile, HSPResult result);
	}

	HSPMemberData	m_data;

	internal HSPProfile(HSPMemberData data)
	{
		m_data = data;
	}

	// Only members the service knows get a profile; none known at all is an error.
	public static void LoadProfiles(List<long> memberNos, HSPLoadProfilesCB cb)
	{
		HSPAnswer.Later(() => {
			List<HSPProfile> profiles = new List<HSPProfile>();
			foreach (long memberNo in memberNos) {
				HSPMemberData data = HSPMember.Find(memberNo);
				if (data != null) {
					profiles.Add(new HSPProfile(data));
				}
			}
			if (profiles.Count == 0) {
				cb.OnProfilesLoad(profiles, HSPResult.Fail(HSPResultCode._HSP_ERROR_NOT_FOUND, "No such member."));
				return;
			}
			cb.OnProfilesLoad(profiles, HSPResult.Success());
		});
	}

	public long GetMemberNo()
	{
		return m_data.m_memberNo;
	}

	public string GetNickname()
	{
		return m_data.m_nickname;
	}

	public string GetLastLoginDate()
	{
		return m_data.m_lastLogin.ToString("yyyy-MM-dd HH:mm:ss");
	}

	// No image has been uploaded to the stand-in, so there is no address.
	public string GetProfileImageURL(bool thumbnail)
	{
		return null;
	}

	public void LoadDetailedProfile(HSPLoadDetailedProfileCB cb)
	{
		HSPAnswer.Later(() => cb.OnDetailedProfileLoad(new HSPDetailedProfile(m_data), HSPResult.Success()));
	}

	// Nothing native to release.
	public void Dispose()
	{
	}
}

public class HSPDetailedProfile
{
	public enum HSPGender
	{
		UNKNOWN,
		MALE,
		FEMALE,
	}

	HSPMemberData	m_data;

	internal HSPDetailedProfile(HSPMemberData data)
	{
		m_data = data;
	}

	public int GetAge()
	{
		return m_data.m_age;
	}

	public HSPGender GetGender()
	{
		return m_data.m_gender;
	}

	public string GetTodayWords()
	{
		return m_data.m_todayWords;
	}

	public void Dispose()
	{
	}
}

public class HSPMyProfile
{
	public interface HSPLoadMyProfileCB
	{
		void OnMyProfileLoad(HSPMyProfile myProfile, HSPResult result);
	}

	public interface HSPReportNicknameCB
	{
		void OnReport(HSPResult result);
	}

	public interface HSPReportGenderCB
	{
		void OnReport(HSPResult result);
	}

	public interface HSPReportTodayWordsCB
	{
		void OnReport(HSPResult result);
	}

	public interface HSPUploadProfileImageCB
	{
		void OnUpload(HSPResult result);
	}

	public delegate void HSPLoadMyProfileImageCB(HSPResult result, Texture2D imageData);

	HSPMemberData	m_data;

	HSPMyProfile(HSPMemberData data)
	{
		m_data = data;
	}

	public static void LoadMyProfile(HSPLoadMyProfileCB cb)
	{
		HSPAnswer.Later(() => {
			if (!HSPMember.IsLoggedIn) {
				cb.OnMyProfileLoad(null, HSPMember.NotLoggedIn());
				return;
			}
			cb.OnMyProfileLoad(new HSPMyProfile(HSPMember.Current), HSPResult.Success());
		});
	}

	public long GetMemberNo()
	{
		return m_data.m_memberNo;
	}

	public string GetNickname()
	{
		return m_data.m_nickname;
	}

	public string GetProfileImageURL(bool thumbnail)
	{
		return null;
	}

	public void LoadMyProfileImage(HSPLoadMyProfileImageCB cb)
	{
		HSPAnswer.Later(() => cb(HSPResult.Fail(HSPResultCode._HSP_ERROR_NOT_FOUND, "No profile image."), null));
	}

	public void ReportNickname(string nickname, HSPReportNicknameCB cb)
	{
		HSPAnswer.Later(() => {
			if (string.IsNullOrEmpty(nickname)) {
				cb.OnReport(HSPResult.Fail(HSPResultCode._HSP_ERROR_INVALID_PARAMETER, "Nickname is empty."));
				return;
			}
			m_data.m_nickname = nickname;
			cb.OnReport(HSPResult.Success());
		});
	}

	public void ReportGender(HSPDetailedProfile.HSPGender gender, HSPReportGenderCB cb)
	{
		HSPAnswer.Later(() => {
			m_data.m_gender = gender;
			cb.OnReport(HSPResult.Success());
		});
	}

	public void ReportTodayWords(string todayWords, HSPReportTodayWordsCB cb)
	{
		HSPAnswer.Later(() => {
			m_data.m_todayWords = todayWords;
			cb.OnReport(HSPResult.Success());
		});
	}

	// The upload picks a picture from the device's gallery, which this machine does not have.
	public void UploadProfileImage(HSPUploadProfileImageCB cb)
	{
		HSPAnswer.Later(() => cb.OnUpload(HSPResult.Fail(HSPResultCode._HSP_ERROR_NOT_SUPPORTED, "No image gallery on this device.")));
	}

	public void Dispose()
	{
	}
}
