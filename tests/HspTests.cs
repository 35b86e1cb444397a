/*
 * These tests drive HSP sign-in through NAHsp and HSPCore, then the sample pages, in one of two
 * ways. Some call a page's callbacks directly and read its private static textString by
 * reflection. Others run whole scenes in the Player with scripted input and match the dump it
 * prints. Frames advances the host so that answers queued for later frames arrive, and SignIn and
 * the page checks build on it. The variables HSP_MEMBER_NO, HSP_TICKET and HSP_MAINTENANCE pick
 * the member, ticket and maintenance state, and each test restores what it sets in a finally block
 * or through Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Sign-in and the HSP sample screens, over the HSP stand-in (stubs/HSP). Its answers come on a later
// frame, so the tests run frames (Host.Update raises FrameTick) or the screens in the Player.
// The stand-in and the host are process-wide, so these share the collection of the host's tests.
[Collection("UnityHost")]
public class HspTests : IDisposable
{
	// The member setting as the test found it, put back after it (the Player's children inherit it).
	private readonly string m_memberNo = Environment.GetEnvironmentVariable("HSP_MEMBER_NO");

	/// <summary>
	/// xUnit builds a fresh instance for each test, so the field holds the value from just before
	/// that test, and this puts it back just after.
	/// </summary>
	public void Dispose()
	{
		// If the variable was unset when the test began, the captured value is null, and setting
		// null removes the variable again instead of leaving an empty one.
		Environment.SetEnvironmentVariable("HSP_MEMBER_NO", m_memberNo);
	}
	/// <summary>
	/// These behaviour names go to Player.Run, ahead of the --input option, in every Play call in
	/// this file.
	/// </summary>
	private static readonly string[] PAGES = {
		"HSPExample", "ProfileExample", "RankingExample", "AmigoExample", "PurchaseExample", "CGPExample",
		"UtilExample", "SocialExample", "UiViewExample", "UiViewWithTermsExample",
		"ToastGameCoreExample", "OneBuildGameCoreExample", "OneBuildGameSocialExample",
	};

	/// <summary>
	/// Each pass opens one frame and then updates once, so a call whose answer arrives on a later
	/// frame needs at least one pass; n of zero or less runs no frame.
	/// </summary>
	private static void Frames(int n)
	{
		for (int i = 0; i < n; i++) {
			Host.BeginFrame();
			Host.Update();
		}
	}

	// Signs in the member of this number, as a core page's Login does.
	private static void SignIn(long memberNo)
	{
		// The member number goes through the environment as decimal text, for example 20000004
		// becomes "20000004".
		Environment.SetEnvironmentVariable("HSP_MEMBER_NO", memberNo.ToString());
		HSPCore.CreateInstance();
		HSPCore.GetInstance().Login(true, null);
		// Three frames give the login's answer time to arrive; the assert then fails if the
		// signed-in member differs from the one asked for.
		Frames(3);
		Assert.Equal(memberNo, HSPCore.GetInstance().GetMemberNo());
	}

	// A page's result pane (its static textString).
	private static string Pane(Type page)
	{
		// GetField returns null when the page has no such private static field, and GetValue on
		// that null throws, so a renamed field fails the test loudly.
		return (string)page.GetField("textString", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	// Runs the sample screens in the Player, in the scene of this name, and gives what it printed.
	private static string Play(string level, string[] behaviours, params string[] input)
	{
		// Each input string becomes one line of a temporary file, and the Player reads its
		// commands from that file.
		string file = Path.GetTempFileName();
		File.WriteAllLines(file, input);
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		// The host's error count is taken before the run, so the check after it counts only errors
		// this run raised.
		int errors = Host.Errors;
		Host.LevelName = level;
		// Console output is captured because the Player's dumps and messages go to standard
		// output.
		Console.SetOut(output);
		try {
			Player.Run(new List<string>(behaviours) { "--input", file }.ToArray());
		} finally {
			Console.SetOut(console);
			Host.LevelName = string.Empty;
			File.Delete(file);
		}
		Assert.Equal(errors, Host.Errors);
		return output.ToString();
	}

	// The result pane of the last dump.
	private static string LastPane(string output)
	{
		// FindLast returns null when no line mentions a text area; with three dumps it returns the
		// pane of the third.
		string[] lines = output.Split('\n');
		return Array.FindLast(lines, l => l.Contains("gui TextArea"));
	}

	[Fact]
	public void GameLoginThroughNAHspGivesTheMemberAndTicketOfTheSettings()
	{
		Environment.SetEnvironmentVariable("HSP_MEMBER_NO", "20000001");
		Environment.SetEnvironmentVariable("HSP_TICKET", "T-20000001");
		try {
			// As SceneAppInit: Init once, Login, then LoginFlg polled every frame.
			NAHsp.Init();
			NAHsp.Login();
			// Before any frame runs, the login has not answered yet.
			Assert.False(NAHsp.LoginFlg());
			int frames = 0;
			while (!NAHsp.LoginFlg() && frames++ < 10) Frames(1);

			Assert.True(NAHsp.LoginSuccessFlg(true));
			Assert.Equal("20000001", NAHsp.GetMemberNo());
			Assert.Equal("T-20000001", NAHsp.GetTicket());

			// A re-login keeps the member of the login before, for the scenes' account check.
			NAHsp.Login();
			Frames(3);
			// The member of the earlier login is kept as the "before" number, and it must equal
			// the current one when the same member signs in again.
			Assert.Equal("20000001", GameState.GetBeforeSno());
			Assert.Equal(GameState.GetBeforeSno(), NAHsp.GetMemberNo());
		} finally {
			// Only the ticket is cleared here, because Dispose restores HSP_MEMBER_NO.
			Environment.SetEnvironmentVariable("HSP_TICKET", null);
		}
	}

	[Fact]
	public void LoginDuringMaintenanceFailsAndKeepsTheLastMember()
	{
		NAHsp.Init();
		NAHsp.Login();
		Frames(3);
		// This is whatever member the first login gave, taken from the environment as the test
		// found it.
		string member = NAHsp.GetMemberNo();

		Environment.SetEnvironmentVariable("HSP_MAINTENANCE", "1");
		try {
			NAHsp.Login();
			Frames(3);
			// LoginFlg turns true because the login finished, even though it did not succeed.
			Assert.True(NAHsp.LoginFlg());
			Assert.False(NAHsp.LoginSuccessFlg());
			Assert.True(NAHsp.isMainte());
			Assert.Equal(member, NAHsp.GetMemberNo());
		} finally {
			Environment.SetEnvironmentVariable("HSP_MAINTENANCE", null);
		}
	}

	[Fact]
	public void CorePageLogsInAndOut()
	{
		Environment.SetEnvironmentVariable("HSP_MEMBER_NO", "20000002");
		string output = Play("ToastGameExample", PAGES,
			"click Core", "click Login", "wait 4", "dump", "click Logout", "wait 4", "dump", "click Back to main", "wait 1", "dump");

		// The dump prints text with escaped newlines, hence the literal backslash-n here, whereas
		// Pane returns real newlines.
		Assert.Contains("[Member No]\\n20000002\\n[Ticket]\\nSTANDIN-TICKET\\n[Is Logged in]\\nTrue", output);
		Assert.Contains("[Is Logged in]\\nFalse", output);
		// The main view shows the SDK's instance once the login succeeded.
		Assert.Contains("[Game No] : 10242", output);
	}

	[Fact]
	public void OneBuildCorePageMapsAnAccountOnceUnlessOverwritten()
	{
		Environment.SetEnvironmentVariable("HSP_MEMBER_NO", "20000003");
		string output = Play("OneBuildGameExample", PAGES,
			"click Core", "click Login", "wait 4", "dump", "click Mapping account", "wait 4", "dump", "click Mapping account", "wait 4", "dump");

		Assert.Contains("[Login type]\\nONE_ID", output);
		Assert.Contains("[Code] : 30", output);
		Assert.Contains("[Previous Member No]\\n20000003", output);
	}

	[Fact]
	public void ProfilePageShowsTheNicknameGenderAndWordsReported()
	{
		SignIn(20000004);
		HSPMyProfile.LoadMyProfile(new ProfileExample.CallbackMyProfile());
		Frames(3);
		Assert.Contains("[Member No]\n20000004", Pane(typeof(ProfileExample)));

		// The page keeps the loaded profile in its private static _myProfile, and the three Report
		// calls below act on that object.
		HSPMyProfile myProfile = (HSPMyProfile)typeof(ProfileExample).GetField("_myProfile", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		myProfile.ReportNickname("Mila", new ProfileExample.CallbackReportNickname());
		myProfile.ReportGender(HSPDetailedProfile.HSPGender.FEMALE, new ProfileExample.CallbackReportGender());
		myProfile.ReportTodayWords("hello", new ProfileExample.CallbackReportTodayWord());
		Frames(3);

		// Loading the profile again after the reports shows whether the nickname reached the
		// server side.
		HSPProfile.LoadProfiles(new List<long> { 20000004 }, new ProfileExample.CallbackProfile());
		Frames(3);
		Assert.Contains("[Nickname]\nMila", Pane(typeof(ProfileExample)));

		HSPProfile.LoadProfiles(new List<long> { 20000004 }, new ProfileExample.CallbackProfileForDetail());
		Frames(6);
		Assert.Contains("[Gender]\nFEMALE\n[Today word]\nhello", Pane(typeof(ProfileExample)));
		Assert.Contains("[Age]\n20", Pane(typeof(ProfileExample)));
	}

	[Fact]
	public void RankingPageReportsAScoreAndRanksIt()
	{
		Environment.SetEnvironmentVariable("HSP_MEMBER_NO", "20000005");
		string output = Play("ToastGameExample", PAGES,
			"click Core", "click Login", "wait 4", "click Back to main", "click Ranking",
			"click Report ranking score", "wait 4", "click Load ranking", "wait 4", "click Query score with all", "wait 4", "dump");

		Assert.Contains("[My grade]\\n1\\n[My score]\\n0", output);
		Assert.Contains("[Member No]\\n20000005", output);
	}

	[Fact]
	public void AmigoPageMakesMatesFromAnAcceptedProposal()
	{
		SignIn(20000008);
		// The member's own number is in the list on purpose, to get a per-member refusal beside
		// the accepted proposal.
		HSPAmigo.ProposeMates(new List<long> { 20000009, 20000008 }, new AmigoExample.CallbackAmigoRelationResult());
		Frames(3);
		// Proposing to oneself is refused for that member only.
		Assert.Contains("[Member No]\n20000009\n[Result]\n0\n", Pane(typeof(AmigoExample)));
		Assert.Contains("[Member No]\n20000008\n[Result]\n17\n", Pane(typeof(AmigoExample)));

		// Signing in as the other member switches the current member, so the next query sees
		// proposals sent to 20000009.
		SignIn(20000009);
		HSPAmigo.QueryProposedMates(HSPAmigo.ProposedType.TO_ME, 0, 10, new AmigoExample.CallbackAmigoMates());
		Frames(3);
		Assert.Contains("[Member No]\n20000008", Pane(typeof(AmigoExample)));

		HSPAmigo.AcceptMates(new List<long> { 20000008 }, new AmigoExample.CallbackAmigoRelationResult());
		HSPAmigo.RequestSetSocialPoint(HSPAmigo.SocialPointType.ADD, 20000008, 5, new AmigoExample.CallbackAmigo());
		Frames(3);
		HSPAmigo.QueryRelations(new List<long> { 20000008 }, new AmigoExample.CallbackAmigoRelations());
		Frames(3);
		// After the accept, relation code 2 and the five points added show up for 20000008.
		Assert.Contains("[Opponent Member No]\n20000008\n[RelationCode]\n2\n[SocialPoint]\n5\n", Pane(typeof(AmigoExample)));

		// Switching back checks the mate count from the proposer's side.
		SignIn(20000008);
		HSPAmigo.QueryAmigoMatesCount(new AmigoExample.CallbackAmigoMatesCount());
		Frames(3);
		Assert.Contains("[count]\n1", Pane(typeof(AmigoExample)));
	}

	[Fact]
	public void PurchasePageLooksUpProductsAndAPurchaseEndsUnpaid()
	{
		Environment.SetEnvironmentVariable("HSP_MEMBER_NO", "20000010");
		string output = Play("ToastGameExample", PAGES,
			"click Core", "click Login", "wait 4", "click Back to main", "click Purchase",
			"click Request Google product info", "wait 4", "dump", "click Request item delivery", "wait 4", "dump");
		Assert.Contains("[Product count]\\n1\\n[Product ID]\\nhsp.banana.10", output);
		Assert.Contains("[Delivery transaction ID]\\n0\\n[Total count]\\n0", output);

		// The product field is typed on the device; the page's purchase as it sends it.
		HSPPayment.Purchase("hsp.banana.10", new PurchaseExample.CallbackPurchase());
		Frames(3);
		Assert.Contains("[Code] : 20\n[DetailCode] : 0\n[Message] : The purchase was not paid.", Pane(typeof(PurchaseExample)));
	}

	[Fact]
	public void CgpPageFindsNoPromotionAndSendsCustomData()
	{
		string output = Play("ToastGameExample", PAGES,
			"click Core", "click Login", "wait 4", "click Back to main", "click CGP(Promotion)",
			"click Check promotion", "wait 4", "dump", "click Get promotion", "dump", "click Send Custom Data", "wait 4", "dump");

		Assert.Contains("[Shape type]\\nMAIN\\n[Promotion state]\\nNONE", output);
		Assert.Contains("gui TextArea \"Normal promotion is none.\"", output);
		Assert.Contains("[Message] : Success", LastPane(output));
	}

	[Fact]
	public void SocialPageFindsTheMemberOfAnIdpId()
	{
		SignIn(20000011);
		// Only the account the member signed in with is known.
		HSPSocial.QueryHSPMemberNos(new List<string> { "HSP:20000011", "HSP:99" }, new SocialExample.CallbackQueryHSPMemberNo());
		Frames(3);
		Assert.Contains("[IDP ID]\nHSP:20000011\n[Member No]\n20000011\n", Pane(typeof(SocialExample)));
		// The unknown IDP id is left out of the pane entirely rather than listed without a member.
		Assert.DoesNotContain("HSP:99", Pane(typeof(SocialExample)));
	}

	[Fact]
	public void OneBuildSocialPageLoadsNoIdpFriends()
	{
		string output = Play("OneBuildGameExample", PAGES,
			"click Core", "click Login", "wait 4", "click Back to main", "click Social", "click Load IDP friends", "wait 4", "dump");
		Assert.Contains("[Message] : Success", LastPane(output));
		Assert.DoesNotContain("[Nickname]", LastPane(output));
	}

	[Fact]
	public void UiViewPagePrintsTheAddressesItWouldOpen()
	{
		string output = Play("ToastGameExample", PAGES,
			"click UI/Web view", "click FAQ", "click Launch UI view", "dump", "click URL", "type https://example.org/mypage",
			"click Launch web view", "dump");

		Assert.Contains("HSP UI: open https://hsp.example/ui/supports.faq", output);
		Assert.Contains("UI view [supports.faq] is launched.", output);
		// The typed address stays in the field from one frame to the next.
		Assert.Contains("HSP UI: open https://example.org/mypage", output);
	}

	[Fact]
	public void UiViewWithTermsPageShowsTheMembersAgreement()
	{
		string output = Play("NaverGameExample", PAGES,
			"click UI/Web view", "click Launch alert view with Toast terms", "wait 4", "dump");
		Assert.Contains("[Is agree?]\\nTrue", output);
	}

	[Fact]
	public void UtilPageSetsPushAndChecksTheUserAuthentication()
	{
		string output = Play("ToastGameExample", PAGES,
			"click Core", "click Login", "wait 4", "click Back to main", "click Util",
			"click Set push notification", "wait 4", "dump", "click Hangame User Auth Valid", "wait 4", "dump",
			"click Launch User Auth View", "click Report NELO Log");

		Assert.Contains("[Is need User Auth?]\\nFalse", output);
		Assert.Contains("HSP UI: open https://hsp.example/auth/valid?memberNo=", output);
		Assert.Contains("NELO HSP_NELO_LOG_LEVEL_DEBUG: test msg", output);
	}
}
