using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// Jobs of the menu and the stories: the menu hub and its tabs with the
// 4 a.m. refresh, story select with the prologue and the event status, buying a story with G and
// with story tickets, and replaying a read episode from the memories; each through the Player
// running `main` against the server stand-in (GameRun), from a fresh data folder.
public class JobsMenuStoryTests
{
	// A part of the story stand-in read to its end: text pages, the choice, the rest.
	private const string READ_PART = @"
tap 568 300
wait 20
tap 568 300
wait 20
tap 568 300
wait 20
tap 568 300
wait 20
tap 568 141
wait 20
tap 568 300
wait 20
tap 568 300
wait 20
tap 568 300
wait 20
tap 568 300
wait 20
tap 568 300
wait 20
tap 568 300
wait 200
";

	// A part of the prologue skipped to its end and its result closed.
	private const string SKIP_PART = GameRun.ToPartEnd + "tap 568 300\nwait 240\n";

	// The requests the server served, by path, as they came.
	private static ConcurrentQueue<string> Requests(GameRun run, Action<string> also = null)
	{
		ConcurrentQueue<string> paths = new ConcurrentQueue<string>();
		run.Server.Log = line => {
			paths.Enqueue(line.Split(' ')[1]);
			if (also != null) also(line);
		};
		return paths;
	}

	// Each tab of the menu opens its screen and its back button returns to the menu; the
	// banner jumps where the master says (the extra stories); the menu's flags are saved.
	[Fact]
	public void MenuTabsOpenTheirScreens()
	{
		using (GameRun run = new GameRun()) {
			List<string> dumps = GameRun.Dumps(run.Play(GameRun.FirstRunToMenu + @"
dump
tap 810 210
wait 150
dump
tap 78 44
wait 150
tap 246 375
wait 150
dump
tap 78 44
wait 150
tap 560 580
wait 150
dump
tap 78 44
wait 150
tap 748 580
wait 150
dump
tap 78 44
wait 150
dump
tap 568 484
wait 150
dump
"));
			Assert.Contains("tex menu", dumps[0]);
			Assert.Contains("\"番外編\"", dumps[1]);
			Assert.Contains("tex gacha_list", dumps[2]);
			Assert.Contains("tex collection_top", dumps[3]);
			Assert.Contains("\"あなたの情報\"", dumps[4]);
			Assert.Contains("tex menu", dumps[5]);
			Assert.Contains("\"番外編\"", dumps[6]);
			Assert.True(File.Exists(Path.Combine(run.Data, "save", "menu.data")));
		}
	}

	// The day's data is fetched again when the menu comes back after 4:00 (the device clock
	// passes it while the story select is open; the server's day turns then too), and not before;
	// the new day's login stamp card opens.
	[Fact]
	public void MenuRefreshesTheDayAfterFourInTheMorning()
	{
		using (GameRun run = new GameRun()) {
			ConcurrentQueue<string> paths = Requests(run, line => {
				if (line.Contains("/getStoryPrice")) run.Server.Ahead = TimeSpan.FromDays(1);
			});
			List<string> dumps = GameRun.Dumps(run.Play("clock 3:50\n" + GameRun.FirstRunToMenu + @"
tap 326 210
wait 150
tap 78 44
wait 150
tap 326 210
wait 150
clock 4:01
tap 78 44
wait 200
dump
"));
			List<string> after = paths.SkipWhile(p => p != "/getStoryPrice.privilix").ToList();
			int second = after.LastIndexOf("/getStoryPrice.privilix");
			Assert.True(second > 0);
			Assert.DoesNotContain("/getMast.nhn", after.Take(second));
			Assert.Equal(new[] { "/getMast.nhn", "/login.privilix", "/getInfo.nhn" },
				after.Skip(second + 1).Where(p => !p.StartsWith("/sp/") && !p.StartsWith("/spn/")).Take(3));
			Assert.Contains("\"毎日ログインでプレゼント！\"", dumps[0]);
			Assert.Equal(2, (int)run.Account()["logindays"]);
		}
	}

	// The main story select with its story, the prologue's page, the extra stories' event
	// button with the event's status from the server, and its detail page.
	[Fact]
	public void StorySelectOpensThePrologueAndTheEventStatus()
	{
		using (GameRun run = new GameRun()) {
			string output = run.Play(GameRun.FirstRunToMenu + @"
tap 326 210
wait 150
dump
tap 206 320
wait 150
dump
tap 78 44
wait 150
tap 78 44
wait 150
tap 810 210
wait 150
tap 920 588
wait 60
dump
tap 699 510
wait 10
tap 437 510
wait 30
dump
");
			List<string> dumps = GameRun.Dumps(output);
			Assert.Contains("\"本編～恋のはじまり～\"", dumps[0]);
			Assert.Contains("tex icon_ymt01", dumps[0]);
			Assert.Contains("\"無料で読めるプロローグ\"", dumps[1]);
			Assert.Contains("\"0モフ\"", dumps[2]);
			Assert.Contains("\"12/1～12/31 23:59まで\"", dumps[2]);
			Assert.Contains("HSP UI: open http://static.portal.example/games/event/ev04/index.html", output);
			Assert.DoesNotContain("dialog_event01", dumps[3]);
			Assert.True(File.Exists(Path.Combine(run.Data, "save", "mainStory.dat")));
		}
	}

	// The voiced edition (300 G) with 200 G opens the G shop with its shortage text; the
	// voiceless one (200 G) is bought after the confirmation, and the voice is offered as an upgrade.
	[Fact]
	public void BuyingAStoryWithGameMoney()
	{
		using (GameRun run = new GameRun()) {
			List<string> dumps = GameRun.Dumps(run.Play(GameRun.FirstRunToMenu + GameRun.MenuToMainStory + @"
tap 628 512
wait 60
dump
tap 568 556
wait 30
tap 844 512
wait 30
dump
tap 437 415
wait 60
dump
"));
			Assert.Contains("\"Ｇが不足しています。購入してください。\\n（未成年者の方は、購入前に保護者の許可を得てください。）\"", dumps[0]);
			Assert.Contains("\"購入しますか？\"", dumps[1]);
			Assert.Contains("\"ボイス追加\\nボイス有りシナリオ\\n100Ｇ\"", dumps[2]);
			JsonNode a = run.Account();
			Assert.Equal(0, (int)a["silver"]);
			Assert.Equal(2, (int)a["stories"][GameRun.MainStory]);
		}
	}

	// A story ticket bought for 100 G, then used: the story opens for a ticket read, is
	// downloaded and read, and the end of the part uses the ticket up.
	[Fact]
	public void BuyingAndUsingAStoryTicket()
	{
		using (GameRun run = new GameRun()) {
			List<string> dumps = GameRun.Dumps(run.Play(GameRun.FirstRunToMenu + GameRun.MenuToMainStory + @"
tap 628 592
wait 30
dump
tap 437 415
wait 60
dump
tap 844 592
wait 200
tap 568 560
wait 150
" + READ_PART + @"
dump
tap 568 489
wait 200
dump
"));
			Assert.Contains("\"100Gを消費して\\n物語券1枚を\\n購入します\"", dumps[0]);
			Assert.Contains("\"物語券：1枚\\n1話　パート1\"", dumps[1]);
			Assert.Contains("\"物語券を1枚消費しました。\\n\\n自動セーブして終了します。\"", dumps[2]);
			Assert.Contains("\"物語券：0枚", dumps[3]);
			JsonNode a = run.Account();
			Assert.Equal(100, (int)a["silver"]);
			Assert.Equal(0, (int)a["tryalcnt"]);
			Assert.Equal(1, (int)a["stories"][GameRun.MainStory]);
		}
	}

	// G spent elsewhere after the price list came (another device, here a direct request)
	// leaves the game's balance enough but not the server's: the server's refusal is shown with
	// its code and the story stays unbought.
	[Fact]
	public void APurchaseTheServerRefusesIsToldAndBuysNothing()
	{
		using (GameRun run = new GameRun()) {
			Requests(run, line => {
				if (!line.Contains("/getStoryPrice")) return;
				run.Ask("buyItem.nhn?uid=100000001&itemtype=8&selltype=1");
			});
			List<string> dumps = GameRun.Dumps(run.Play(GameRun.FirstRunToMenu + GameRun.MenuToMainStory + @"
tap 844 512
wait 30
tap 437 415
wait 60
dump
"));
			Assert.Contains("\"200\"", dumps[0]);
			Assert.Contains("\"Gが足りません。\\nエラーコード:[2]\"", dumps[0]);
			JsonNode a = run.Account();
			Assert.Equal(100, (int)a["silver"]);
			Assert.Null(a["stories"][GameRun.MainStory]);
		}
	}

	// The prologue read to its end (3 episodes of 10 parts) unlocks its memories; the
	// memories list opens from its page and a part (episode 1, part 2) is replayed, which returns
	// to the list.
	[Fact]
	public void ReplayingAReadEpisodeFromTheMemories()
	{
		using (GameRun run = new GameRun()) {
			List<string> dumps = GameRun.Dumps(run.Play(GameRun.FirstRunToMenu + @"
tap 326 210
wait 150
tap 206 320
wait 150
dump
tap 196 512
wait 200
tap 568 560
wait 200
" + string.Concat(Enumerable.Repeat(SKIP_PART, 30)) + @"
tap 568 516
wait 100
dump
tap 568 516
wait 150
tap 206 320
wait 150
tap 1040 512
wait 150
dump
tap 374 206
wait 300
dump
" + string.Concat(Enumerable.Repeat("tap 568 300\nwait 20\n", 7)) + @"
wait 200
dump
"));
			// The memories button (960, 480) shows only once there are memories.
			Assert.DoesNotContain("pos (960, 480, 2)", dumps[0]);
			Assert.Contains("\"思い出開放\"", dumps[1]);
			Assert.True(File.Exists(Path.Combine(run.Data, "save", "script", "BL_ST00000_memory.dat")));
			Assert.Contains("\"思い出　プロローグ\"", dumps[2]);
			Assert.Contains("tex bg_001", dumps[3]);
			Assert.Contains("\"思い出　プロローグ\"", dumps[4]);
		}
	}
}
