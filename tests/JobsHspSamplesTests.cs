using Xunit;

// The HSP SDK sample screens, each run by the Player in a child
// process from the README's command (GameRun; the samples reach no server, only the HSP stand-in).
public class JobsHspSamplesTests
{
	private const string SAMPLES = "HSPExample ProfileExample RankingExample SocialExample AmigoExample CGPExample"
		+ " PurchaseExample UiViewExample UiViewWithTermsExample UtilExample ToastGameCoreExample NaverGameCoreExample"
		+ " KakaoGameCoreExample OneBuildGameCoreExample OneBuildGameSocialExample";

	// In the Toast scene: sign in on the Core page, then on the Friend page propose to the member
	// number typed into the proposal's field; the proposals sent list that member.
	[Fact]
	public void FriendPageProposesToATypedMemberAndListsIt()
	{
		using (GameRun run = new GameRun()) {
			string output = run.Play(string.Join("\n",
				"click Core", "click Login", "wait 3", "click Back to main", "click Friend(Amigo)",
				"click Member No[1]", "type 10000002", "click Propose mates", "wait 3",
				"click Query ProposedMates", "wait 3", "dump"), SAMPLES + " --level ToastGameExample");

			Assert.Contains("gui TextField \"10000002\"", output);
			Assert.Contains("[member count]\\n1\\n[Member No]\\n10000002\\n", output);
			GameRun.AssertNoException(output);
		}
	}

	// On the CGP page, Get promotion before any Check promotion tells that there is no promotion
	// info.
	[Fact]
	public void CgpPageGetsNoPromotionBeforeACheck()
	{
		using (GameRun run = new GameRun()) {
			string output = run.Play(string.Join("\n",
				"click Core", "click Login", "wait 3", "click Back to main", "click CGP(Promotion)",
				"click Get promotion", "wait 1", "dump"), SAMPLES + " --level ToastGameExample");

			Assert.Contains("gui TextArea \"Not exist promotion info\"", output);
			GameRun.AssertNoException(output);
		}
	}

	// The reference script's three buttons: a purchase before the login has no member and fails at
	// once; after Login it is sent (Wait) and the store answers unpaid; Main UI Page opens the page.
	[Fact]
	public void SampleScriptPurchasesOnlyAfterLoginAndEndsUnpaid()
	{
		using (GameRun run = new GameRun()) {
			string output = run.Play(string.Join("\n",
				"wait 3", "click Purchase:None, Valid:Success", "wait 1", "dump",
				"click Login", "wait 3", "click Main UI Page",
				"click Purchase:Failure, Valid:Success", "wait 1", "dump", "wait 3", "dump"), "HspSampleBehaviourScript");

			string[] dumps = output.Split("] dump");
			Assert.Equal(4, dumps.Length);
			Assert.Contains("gui Button \"Purchase:Failure, Valid:Success\"", dumps[1]);
			Assert.Contains("HSP UI: open https://hsp.example/ui/gameplus", dumps[1]);
			Assert.Contains("gui Button \"Purchase:Wait, Valid:Success\"", dumps[2]);
			Assert.Contains("gui Button \"Purchase:Failure, Valid:Success\"", dumps[3]);
		}
	}
}
