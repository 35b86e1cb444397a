using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using PrileLin;
using UnityEngine;
using Xunit;

// Jobs of the app's start: boot to the title, the first run's name
// entry, the start from the title into the menu, the re-download, quit and the error dialogs; each
// through the Player running `main` against the server stand-in (GameRun).
public class JobsStartTests
{
	// Taps (design pixels) of the layouts in tools/make_assets.py.
	private const string LARGE_OK = "tap 568 489\nwait 100\n";						// large common dialog
	private const string RENEW = "tap 880 592\nwait 30\n";							// title button 8

	private static JsonNode User(GameRun run, string uid, string kind)
	{
		return JsonNode.Parse(run.Ask("getInfo.nhn?uid=" + uid + "&kind=" + kind));
	}

	// A player's own invite code, from the page the game shows it on.
	private static string Code(GameRun run, string uid)
	{
		return Regex.Match(run.Ask("util/showCodeInput.nhn?uid=" + uid), "<p>([A-Z0-9]+)</p>").Groups[1].Value;
	}

	// From a fresh data folder, splash, app init (getMast answers 103, the data update, then
	// getMast, login, getInfo), the opening movie and the title with the version and the user id.
	[Fact]
	public void BootFromFreshDataReachesTheTitle()
	{
		using (GameRun run = new GameRun()) {
			ConcurrentQueue<string> requests = new ConcurrentQueue<string>();
			run.Server.Log = requests.Enqueue;
			string output = run.PlayNoException(GameRun.Boot + "dump\n");
			Assert.Contains("tex title", output);
			// The catalogue's 8 banners, each fetched once.
			Assert.Equal(8, requests.Count(r => r.Contains("/banner/game/")));
			Assert.Contains("\"ID:100000001\"", output);
			Assert.Contains("PlayFullScreenMovie", output);
			// The update unpacked the master zips and wrote the version file.
			Assert.True(File.Exists(Path.Combine(run.Data, "bg", "bg_001.unity3d")));
			Assert.True(File.Exists(Path.Combine(run.Data, "save", "version.dat")));
		}
	}

	// The title's urgent notice: when the master data has one, it opens as the title fades in,
	// and its OK leaves the title to its buttons.
	[Fact]
	public void TitleShowsTheUrgentNotice()
	{
		Func<string, string> urgent = c => c.Replace("\"normalinfo\": [", "\"urgentinfo\": { \"seq\": 9, \"date\": \"2015/12/02\", "
			+ "\"title\": \"緊急メンテナンスのお知らせ\", \"caption\": \"本日15時より行います。\", \"url\": \"\" },\n\"normalinfo\": [");
		using (GameRun run = new GameRun(null, urgent)) {
			string output = run.PlayNoException(GameRun.Boot + "dump\ntap 756 512\nwait 20\n" + GameRun.TitleStart + "dump\n");
			List<string> dumps = GameRun.Dumps(output);
			Assert.Contains("緊急メンテナンスのお知らせ", dumps[0]);
			Assert.Contains("tex title", dumps[0]);
			// The start button answers again: the first run's stamp card opens.
			Assert.DoesNotContain("緊急メンテナンス", dumps[1]);
			Assert.Contains("ログインボーナス", dumps[1]);
		}
	}

	// A player with no name goes from the title to the name entry; OK with the names empty is
	// refused on the spot; the names and another player's invite code typed on the keyboard are
	// stored on the server, which owes that player an invite, and the menu opens.
	[Fact]
	public void FirstRunStoresTheNamesAndInviteCode()
	{
		using (GameRun run = new GameRun()) {
			string code = Code(run, run.SignIn("20000002"));
			string output = run.PlayNoException(GameRun.Boot + GameRun.TitleStart + GameRun.FirstBonus + GameRun.NameOk + "dump\n" + GameRun.SmallOk
				+ GameRun.Names + "tap 568 400\ntype " + code + "\nwait 5\n" + GameRun.NameOk + GameRun.SmallOk + "dump\n");
			List<string> dumps = GameRun.Dumps(output);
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

	// At the next start, a cleared mission's reward, an invite bonus and the notices are
	// shown in turn from the title's start button, each received on the server, then the menu.
	[Fact]
	public void StartFromTheTitleGivesRewardsAndNoticesThenTheMenu()
	{
		using (GameRun run = new GameRun()) {
			run.PlayNoException(GameRun.FirstRunToMenu);
			// The first purchase clears mission 2001; another player enters this player's code.
			run.Ask("buyStory.nhn?uid=100000001&storyid=BL_ST01000&selltype=2");
			run.Ask("setName.nhn?uid=" + run.SignIn("20000002") + "&lastname=a&firstname=b&invcode=" + Code(run, "100000001"));
			int tickets = (int)User(run, "100000001", "1")["user"]["ticket"];

			string output = run.PlayNoException(GameRun.Boot + GameRun.TitleStart + "dump\n" + GameRun.DialogOk + "dump\n" + GameRun.DialogOk
				+ "tap 600 240\nwait 60\ndump\n" + GameRun.NoticeClose + "dump\n");
			List<string> dumps = GameRun.Dumps(output);
			Assert.Contains("はじめてのストーリー購入", dumps[0]);
			Assert.Contains("1人招待してくれたので", dumps[1]);
			// A tap on an empty row of the notice list leaves the list open.
			Assert.Contains("過去の\\nお知らせ", dumps[2]);
			Assert.Contains("tex banner_info01", dumps[2]);
			Assert.Contains("tex menu", dumps[3]);

			Assert.DoesNotContain("2001", User(run, "100000001", "2").ToJsonString());
			JsonNode after = User(run, "100000001", "1|11");
			Assert.Null(after["inviteinfo"]);
			Assert.Equal(tickets + 1, (int)after["user"]["ticket"]);
		}
	}

	// The title's re-download asks first (No leaves everything as it was); Yes wipes the
	// data folder, app init downloads the data again and restores the story saves from the server.
	[Fact]
	public void ReDownloadWipesTheDataAndRestoresTheSaves()
	{
		using (GameRun run = new GameRun()) {
			run.PlayNoException(GameRun.Boot);
			run.Ask("setStorySave.nhn?uid=100000001&sid=BL_ST00000&epno=1&ptno=2&brno=0&stch=1111&isrd=1&clrd=1");
			string stale = Path.Combine(run.Data, "bg", "stale.unity3d");
			File.WriteAllText(stale, "old");

			string output = run.PlayNoException(GameRun.Boot + RENEW + "dump\ntap 699 489\nwait 30\ndump\n"
				+ RENEW + "tap 437 489\nwait 900\ndump\n");
			List<string> dumps = GameRun.Dumps(output);
			Assert.Contains("再度ダウンロード", dumps[0]);
			Assert.DoesNotContain("再度ダウンロード", dumps[1]);
			Assert.Contains("tex title", dumps[1]);
			Assert.Contains("tex title", dumps[2]);

			Assert.False(File.Exists(stale));
			Assert.True(File.Exists(Path.Combine(run.Data, "bg", "bg_001.unity3d")));
			// The restored save holds the episode, part and choice the server kept.
			Host.PersistentDataPath = run.Data;
			NAFileSave save = new NAFileSave();
			save.ScriptLoad("BL_ST00000");
			Assert.Equal((1, 2), (save.ScriptSave().scriptData.No, save.ScriptSave().scriptData.Part));
			Assert.Equal(1, save.ScriptSave().param.sel["grpprl_1_1_1_c001"]);
			// The memories seen through the button are restored with the memories, so none shows as new.
			Assert.True(File.Exists(Path.Combine(run.Data, "save", "script", "BL_ST00000_memorybtn.dat")));
		}
	}

	// A version list left empty (the app stopped while writing it) is read as no versions: the next
	// start checks the data again and reaches the title.
	[Fact]
	public void AnEmptyVersionListStartsAsNone()
	{
		using (GameRun run = new GameRun()) {
			run.PlayNoException(GameRun.Boot);
			File.WriteAllText(Path.Combine(run.Data, "save", "ver.txt"), string.Empty);
			Assert.Contains("tex title", run.PlayNoException(GameRun.Boot + "dump\n"));
		}
	}

	// The back key asks whether to quit; No goes back to the scene, Yes quits.
	[Fact]
	public void BackKeyAsksAndQuitsOnYes()
	{
		using (GameRun run = new GameRun()) {
			string output = run.PlayNoException(GameRun.Boot + "key Escape\nwait 10\ndump\ntap 699 415\nwait 10\ndump\n"
				+ "key Escape\nwait 10\ntap 437 415\nwait 30\ndump\n");
			List<string> dumps = GameRun.Dumps(output);
			Assert.Contains("アプリを終了します。", dumps[0]);
			Assert.DoesNotContain("アプリを終了します。", dumps[1]);
			Assert.Contains("tex title", dumps[1]);
			Assert.Contains("Application.Quit", output);
			Assert.Equal(2, dumps.Count);
		}
	}

	// A reply with an error: the server refuses an invite code that is nobody's; the common
	// dialog shows its message and code, and OK goes back to the entry (display-only error).
	[Fact]
	public void ServerErrorReplyIsShownAndTheEntryGoesOn()
	{
		using (GameRun run = new GameRun()) {
			string output = run.PlayNoException(GameRun.Boot + GameRun.TitleStart + GameRun.FirstBonus + GameRun.Names + "tap 568 400\ntype XYZ\nwait 5\n"
				+ GameRun.NameOk + "dump\n" + LARGE_OK + "dump\n");
			List<string> dumps = GameRun.Dumps(output);
			Assert.Contains("招待コードが正しくありません。\\nエラーコード:[1]", dumps[0]);
			Assert.Contains("tex default", dumps[1]);
			Assert.DoesNotContain("招待コード", dumps[1]);
			Assert.Equal(string.Empty, (string)User(run, "100000001", "1")["user"]["lastname"]);
		}
	}

	// A server that doesn't answer during app init: the common dialog tells so, and OK goes
	// back to app init, which asks again; with the server back, the next start reaches the title.
	[Fact]
	public void ServerNotAnsweringSendsBackToAppInit()
	{
		using (GameRun run = new GameRun()) {
			run.PlayNoException(GameRun.Boot);
			int port = run.Server.Port;
			run.Server.Stop();
			string output = run.PlayNoException("wait 100\ndump\ntap 568 489\ndump\nwait 100\ndump\n");
			List<string> dumps = GameRun.Dumps(output);
			Assert.Contains("通信エラーが発生しました。\\nタイトルに戻ります。", dumps[0]);
			Assert.Contains("text \"エラー\"", dumps[0]);
			Assert.DoesNotContain("通信エラー", dumps[1]);
			Assert.Contains("通信エラーが発生しました。\\nタイトルに戻ります。", dumps[2]);
			Assert.DoesNotContain("tex title", output);

			run.Server.Start(port);
			Assert.Contains("tex title", run.PlayNoException(GameRun.Boot + "dump\n"));
		}
	}

	// A server that stops answering in the story select (a retry-type request): Yes sends the
	// request again (and fails again), No goes back to app init.
	[Fact]
	public void ServerNotAnsweringOffersRetry()
	{
		using (GameRun run = new GameRun()) {
			run.PlayNoException(GameRun.FirstRunToMenu + "tap 326 210\nwait 100\ntap 78 44\nwait 100\n");
			// The next start downloads the opening movie again; the server stops after serving it.
			foreach (string movie in Directory.GetFiles(Path.Combine(run.Data, "movie"))) File.Delete(movie);
			run.Server.Log = line => {
				if (line.Contains(".mp4")) run.Server.Stop();
			};
			string output = run.PlayNoException(GameRun.LaterStartToMenu + "tap 326 210\nwait 100\ndump\n"
				+ "tap 437 489\ndump\nwait 100\ndump\ntap 699 489\nwait 100\ndump\n");
			List<string> dumps = GameRun.Dumps(output);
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
