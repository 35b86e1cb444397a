using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// Jobs of the app's start (issue 12, jobs 1-3 and 15-17): boot to the title, the first run's name
// entry, the start from the title into the menu, the re-download, quit and the error dialogs; each
// through the Player running `main` against the server stand-in (GameRun).
public class JobsStartTests
{
	// Taps (design pixels) of the layouts in tools/make_assets.py.
	private const string BOOT = "wait 600\n";										// splash, app init, update, opening, title
	private const string WARM = "wait 400\n";										// the same with the data in place
	private const string TITLE_START = "tap 568 428\nwait 60\n";					// title button 3
	private const string FIRST_BONUS = "tap 568 576\nwait 30\ntap 568 516\nwait 100\n";	// stamp card, then its reward
	private const string NAMES = "tap 390 222\ntype 山田\nwait 5\ntap 746 222\ntype 花子\nwait 5\n";
	private const string NAME_OK = "tap 568 540\nwait 60\n";						// default button 4
	private const string SMALL_OK = "tap 568 415\nwait 100\n";						// small common dialog
	private const string LARGE_OK = "tap 568 489\nwait 100\n";						// large common dialog
	private const string DIALOG_OK = "tap 568 516\nwait 60\n";						// dialog_ll OK (reward, invite)
	private const string NOTICE_CLOSE = "tap 568 540\nwait 100\n";					// dialog_info_new close
	private const string RENEW = "tap 880 592\nwait 30\n";							// title button 8
	private const string FIRST_RUN = BOOT + TITLE_START + FIRST_BONUS + NAMES + NAME_OK + SMALL_OK;

	// The texts and texture names of each `dump` in the Player's output, in order.
	private static List<string> Dumps(string output)
	{
		List<string> dumps = new List<string>();
		foreach (string part in output.Split("] dump\n").AsSpan(1)) {
			int end = part.IndexOf("\n[frame ");
			dumps.Add(end >= 0 ? part.Substring(0, end) : part);
		}
		return dumps;
	}

	// The Player's run on the input; no game message may have thrown.
	private static string Play(GameRun run, string input)
	{
		string output = run.Play(input);
		Assert.DoesNotContain("Exception:", output);
		return output;
	}

	// A request to the server stand-in as another client sends it (another player, another device).
	private static string Ask(GameRun run, string query)
	{
		using (HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false })) {
			return client.GetStringAsync("http://127.0.0.1:" + run.Server.Port + "/" + query).Result;
		}
	}

	private static JsonNode User(GameRun run, string uid, string kind)
	{
		return JsonNode.Parse(Ask(run, "getInfo.nhn?uid=" + uid + "&kind=" + kind));
	}

	// Another player signs in with this member number; gives its uid.
	private static string SignIn(GameRun run, string sno)
	{
		return (string)JsonNode.Parse(Ask(run, "login.privilix?sno=" + sno))["uid"];
	}

	// A player's own invite code, from the page the game shows it on.
	private static string Code(GameRun run, string uid)
	{
		return Regex.Match(Ask(run, "util/showCodeInput.nhn?uid=" + uid), "<p>([A-Z0-9]+)</p>").Groups[1].Value;
	}

	// Job 1: from a fresh data folder, splash, app init (getMast answers 103, the data update, then
	// getMast, login, getInfo), the opening movie and the title with the version and the user id.
	[Fact]
	public void BootFromFreshDataReachesTheTitle()
	{
		using (GameRun run = new GameRun()) {
			string output = Play(run, BOOT + "dump\n");
			Assert.Contains("tex title", output);
			Assert.Contains("\"ID:100000001\"", output);
			Assert.Contains("PlayFullScreenMovie", output);
			// The update unpacked the master zips and wrote the version file.
			Assert.True(File.Exists(Path.Combine(run.Data, "bg", "bg_001.unity3d")));
			Assert.True(File.Exists(Path.Combine(run.Data, "save", "version.dat")));
		}
	}

	// Job 1, the title's urgent notice: when the master data has one, it opens as the title fades in,
	// and its OK leaves the title to its buttons.
	[Fact]
	public void TitleShowsTheUrgentNotice()
	{
		Func<string, string> urgent = c => c.Replace("\"normalinfo\": [", "\"urgentinfo\": { \"seq\": 9, \"date\": \"2015/12/02\", "
			+ "\"title\": \"緊急メンテナンスのお知らせ\", \"caption\": \"本日15時より行います。\", \"url\": \"\" },\n\"normalinfo\": [");
		using (GameRun run = new GameRun(null, urgent)) {
			string output = Play(run, BOOT + "dump\ntap 756 512\nwait 20\n" + TITLE_START + "dump\n");
			List<string> dumps = Dumps(output);
			Assert.Contains("緊急メンテナンスのお知らせ", dumps[0]);
			Assert.Contains("tex title", dumps[0]);
			// The start button answers again: the first run's stamp card opens.
			Assert.DoesNotContain("緊急メンテナンス", dumps[1]);
			Assert.Contains("ログインボーナス", dumps[1]);
		}
	}

	// Job 2: a player with no name goes from the title to the name entry; OK with the names empty is
	// refused on the spot; the names and another player's invite code typed on the keyboard are
	// stored on the server, which owes that player an invite, and the menu opens.
	[Fact]
	public void FirstRunStoresTheNamesAndInviteCode()
	{
		using (GameRun run = new GameRun()) {
			string code = Code(run, SignIn(run, "20000002"));
			string output = Play(run, BOOT + TITLE_START + FIRST_BONUS + NAME_OK + "dump\n" + SMALL_OK
				+ NAMES + "tap 568 400\ntype " + code + "\nwait 5\n" + NAME_OK + SMALL_OK + "dump\n");
			List<string> dumps = Dumps(output);
			Assert.Contains("tex default", dumps[0]);
			Assert.Contains("苗字、名前は必ず入力して下さい。", dumps[0]);
			Assert.Contains("tex menu", dumps[1]);

			JsonNode user = User(run, "100000002", "1")["user"];
			Assert.Equal("山田", (string)user["lastname"]);
			Assert.Equal("花子", (string)user["firstname"]);
			Assert.Equal(code, (string)user["invcode"]);
			Assert.Equal(1, (int)User(run, "100000001", "11")["inviteinfo"]["invitecnt"]);
		}
	}

	// Job 3: at the next start, a cleared mission's reward, an invite bonus and the notices are
	// shown in turn from the title's start button, each received on the server, then the menu.
	[Fact]
	public void StartFromTheTitleGivesRewardsAndNoticesThenTheMenu()
	{
		using (GameRun run = new GameRun()) {
			Play(run, FIRST_RUN);
			// The first purchase clears mission 2001; another player enters this player's code.
			Ask(run, "buyStory.nhn?uid=100000001&storyid=KH_ST01001&selltype=2");
			Ask(run, "setName.nhn?uid=" + SignIn(run, "20000002") + "&lastname=a&firstname=b&invcode=" + Code(run, "100000001"));
			int tickets = (int)User(run, "100000001", "1")["user"]["ticket"];

			string output = Play(run, WARM + TITLE_START + "dump\n" + DIALOG_OK + "dump\n" + DIALOG_OK
				+ "dump\n" + NOTICE_CLOSE + "dump\n");
			List<string> dumps = Dumps(output);
			Assert.Contains("はじめてのストーリー購入", dumps[0]);
			Assert.Contains("1人招待してくれたので", dumps[1]);
			Assert.Contains("お知らせ", dumps[2]);
			Assert.Contains("tex banner_info01", dumps[2]);
			Assert.Contains("tex menu", dumps[3]);

			Assert.DoesNotContain("2001", User(run, "100000001", "2").ToJsonString());
			JsonNode after = User(run, "100000001", "1|11");
			Assert.Null(after["inviteinfo"]);
			Assert.Equal(tickets + 1, (int)after["user"]["ticket"]);
		}
	}

	// Job 15: the title's re-download asks first (No leaves everything as it was); Yes wipes the
	// data folder, app init downloads the data again and restores the story saves from the server.
	[Fact]
	public void ReDownloadWipesTheDataAndRestoresTheSaves()
	{
		using (GameRun run = new GameRun()) {
			Play(run, BOOT);
			Ask(run, "setStorySave.nhn?uid=100000001&sid=KH_ST00001&epno=1&ptno=2&brno=0&stch=0001&isrd=1&clrd=1");
			string stale = Path.Combine(run.Data, "bg", "stale.unity3d");
			File.WriteAllText(stale, "old");

			string output = Play(run, WARM + RENEW + "dump\ntap 699 489\nwait 30\ndump\n"
				+ RENEW + "tap 437 489\nwait 900\ndump\n");
			List<string> dumps = Dumps(output);
			Assert.Contains("再度ダウンロード", dumps[0]);
			Assert.DoesNotContain("再度ダウンロード", dumps[1]);
			Assert.Contains("tex title", dumps[1]);
			Assert.Contains("tex title", dumps[2]);

			Assert.False(File.Exists(stale));
			Assert.True(File.Exists(Path.Combine(run.Data, "bg", "bg_001.unity3d")));
			Assert.True(File.Exists(Path.Combine(run.Data, "save", "script", "KH_ST00001.dat")));
		}
	}

	// Job 16: the back key asks whether to quit; No goes back to the scene, Yes quits.
	[Fact]
	public void BackKeyAsksAndQuitsOnYes()
	{
		using (GameRun run = new GameRun()) {
			string output = Play(run, BOOT + "key Escape\nwait 10\ndump\ntap 699 415\nwait 10\ndump\n"
				+ "key Escape\nwait 10\ntap 437 415\nwait 30\ndump\n");
			List<string> dumps = Dumps(output);
			Assert.Contains("アプリを終了します。", dumps[0]);
			Assert.DoesNotContain("アプリを終了します。", dumps[1]);
			Assert.Contains("tex title", dumps[1]);
			Assert.Contains("Application.Quit", output);
			Assert.Equal(2, dumps.Count);
		}
	}

	// Job 17, a reply with an error: the server refuses an invite code that is nobody's; the common
	// dialog shows its message and code, and OK goes back to the entry (display-only error).
	[Fact]
	public void ServerErrorReplyIsShownAndTheEntryGoesOn()
	{
		using (GameRun run = new GameRun()) {
			string output = Play(run, BOOT + TITLE_START + FIRST_BONUS + NAMES + "tap 568 400\ntype XYZ\nwait 5\n"
				+ NAME_OK + "dump\n" + LARGE_OK + "dump\n");
			List<string> dumps = Dumps(output);
			Assert.Contains("招待コードが正しくありません。\\nエラーコード:[1]", dumps[0]);
			Assert.Contains("tex default", dumps[1]);
			Assert.DoesNotContain("招待コード", dumps[1]);
			Assert.Equal(string.Empty, (string)User(run, "100000001", "1")["user"]["lastname"]);
		}
	}

	// Job 17, a server that doesn't answer during app init: the common dialog tells so, and OK goes
	// back to app init, which asks again; with the server back, the next start reaches the title.
	[Fact]
	public void ServerNotAnsweringSendsBackToAppInit()
	{
		using (GameRun run = new GameRun()) {
			Play(run, BOOT);
			int port = run.Server.Port;
			run.Server.Stop();
			string output = Play(run, "wait 100\ndump\ntap 568 489\ndump\nwait 100\ndump\n");
			List<string> dumps = Dumps(output);
			Assert.Contains("通信エラーが発生しました。\\nタイトルに戻ります。", dumps[0]);
			Assert.DoesNotContain("通信エラー", dumps[1]);
			Assert.Contains("通信エラーが発生しました。\\nタイトルに戻ります。", dumps[2]);
			Assert.DoesNotContain("tex title", output);

			run.Server.Start(port);
			Assert.Contains("tex title", Play(run, WARM + "dump\n"));
		}
	}

	// Job 17, a server that stops answering in the story select (a retry-type request): Yes sends the
	// request again (and fails again), No goes back to app init.
	[Fact]
	public void ServerNotAnsweringOffersRetry()
	{
		using (GameRun run = new GameRun()) {
			Play(run, FIRST_RUN + "tap 326 210\nwait 100\ntap 78 44\nwait 100\n");
			// The next start downloads the opening movie again; the server stops after serving it.
			foreach (string movie in Directory.GetFiles(Path.Combine(run.Data, "movie"))) File.Delete(movie);
			run.Server.Log = line => {
				if (line.Contains(".mp4")) run.Server.Stop();
			};
			string output = Play(run, WARM + TITLE_START + NOTICE_CLOSE + "tap 326 210\nwait 100\ndump\n"
				+ "tap 437 489\ndump\nwait 100\ndump\ntap 699 489\nwait 100\ndump\n");
			List<string> dumps = Dumps(output);
			Assert.Contains("リトライしてください。", dumps[0]);
			Assert.Contains("はい", dumps[0]);
			// Yes closes the dialog and sends the request again, which fails again.
			Assert.DoesNotContain("リトライしてください。", dumps[1]);
			Assert.Contains("リトライしてください。", dumps[2]);
			Assert.Contains("通信エラーが発生しました。\\nタイトルに戻ります。", dumps[3]);
			Assert.DoesNotContain("story_choice", dumps[3]);
		}
	}
}
