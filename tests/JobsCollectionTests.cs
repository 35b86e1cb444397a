using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// The collection: a player who owns stills, voices, films and audio extras (the
// server's state file says so, or the login bonus gives one) opens each from the menu's collection; what is not on the device yet is downloaded
// on demand first, and such a download can be cancelled. Through the Player running `main`
// against the server stand-in (GameRun).
public class JobsCollectionTests
{
	// Taps (design pixels) of the layouts in tools/make_assets.py.
	private const string TO_CHARA = "tap 560 580\nwait 300\ntap 246 210\nwait 300\n";			// menu button 9, the first character
	private const string FILM_TAB = "tap 480 124\nwait 200\n", VOICE_TAB = "tap 670 124\nwait 200\n";	// collection_base buttons 4, 5
	private const string OTHER_TAB = "tap 860 124\nwait 200\n";												// collection_base button 6
	private const string ITEM_1 = "tap 268 268\n";											// collection_chara button 3
	private const string DL_OK = "wait 200\ntap 568 560\nwait 300\n";						// download: OK once complete
	private const string DL_CANCEL = "wait 40\ndump\ntap 568 560\nwait 300\n";			// download: cancel while it runs
	private const string BACK = "tap 78 44\nwait 300\n";

	// A player of the signed-in member (the Player's HSP stand-in) with names, the items given and
	// the days of login counted up to today (or up to that many days ago).
	private static string State(string stills, string voices, string films, int logindays = 1, int lastday = 0)
	{
		return "[{ \"uid\": \"100000001\", \"sno\": \"10000001\", \"code\": \"KH5F5E101\", \"lastname\": \"山田\", \"firstname\": \"太郎\","
			+ " \"silver\": 200, \"logindays\": " + logindays + ", \"lastday\": \"" + DateTime.Now.AddHours(-4).AddDays(-lastday).ToString("yyyyMMdd") + "\","
			+ " \"stills\": [" + stills + "], \"voices\": [" + voices + "], \"films\": [" + films + "] }]";
	}

	// A still is downloaded, zoomed (in to twice its size, out to the screen's height), panned
	// with its caption window closed and saved to the pictures folder; a voice is downloaded, played
	// and stopped, and the next one is downloaded when the player goes on to it; a film is downloaded,
	// then played.
	[Fact]
	public void StillsVoicesAndFilmsAreDownloadedThenViewedAndPlayed()
	{
		string items = State("\"st_YMTHON_01\"", "\"vo_YMT_001\", \"vo_YMT_002\"", "\"af_YMT_001\"");
		using (GameRun run = new GameRun(items)) {
			string output = run.Play(GameRun.LaterStartToMenu + TO_CHARA + ITEM_1 + DL_OK + "dump\n"
				+ "tap 831 44\nwait 10\ntap 1080 512\nwait 10\ndump\ndrag 600 300 600 400\nwait 10\ndump\n"
				+ "tap 600 300\nwait 10\ntap 1070 44\nwait 30\ndump\ntap 568 415\nwait 10\n"
				+ "tap 831 44\nwait 5\ndump\n" + string.Concat(Enumerable.Repeat("tap 949 44\nwait 5\n", 3)) + "dump\n" + BACK
				+ VOICE_TAB + ITEM_1 + DL_OK + "dump\ntap 488 596\nwait 5\ndump\ntap 600 596\nwait 5\ndump\n"
				+ "tap 712 596\n" + DL_OK + "dump\n" + BACK
				+ FILM_TAB + ITEM_1 + DL_OK + "dump\n");
			List<string> dumps = GameRun.Dumps(output);
			GameRun.AssertNoException(output);

			// The square still covers the screen from its top; after IN it is 1.5 times its size, its lower
			// right corner on the screen's, and a (vertical) drag moves it by twice as much.
			Assert.Contains("pos (0, 0, 0)  size 1136x1136  tex st_YMTHON_01", dumps[0]);
			Assert.Contains("また明日も、ここで。", dumps[0]);
			Assert.Contains("pos (-568, -1064, 0)  size 1704x1704  tex st_YMTHON_01", dumps[1]);
			Assert.DoesNotContain("また明日も、ここで。", dumps[1]);
			Assert.Contains("pos (-568, -864, 0)  size 1704x1704  tex st_YMTHON_01", dumps[2]);
			Assert.Contains("スチルを\\n端末に保存しました", dumps[3]);
			string saved = Path.Combine(Path.GetDirectoryName(run.Data), "Pictures", "防衛部", "still", "st_YMTHON_01.png");
			Assert.Equal(File.ReadAllBytes(Path.Combine(run.Data, "still", "st_YMTHON_01.png")), File.ReadAllBytes(saved));

			// Zoom goes up to twice the size, and down to the screen's height (0.563, not 0.5): about 640
			// square at x 224.
			Assert.Contains("size 2272x2272  tex st_YMTHON_01", dumps[4]);
			Assert.Contains("pos (224, 0.35, 0)  size 639.57x639.57  tex st_YMTHON_01", dumps[5]);

			// The voice player: PLAY turns into STOP while the voice plays, STOP turns it back; NEXT
			// fetches the second voice and shows its name.
			Assert.Contains("\"おはよう\"", dumps[6]);
			Assert.Contains("pos (440, 560, 2)", dumps[6]);
			Assert.DoesNotContain("pos (440, 560, 2)", dumps[7]);
			Assert.Contains("pos (552, 560, 2)", dumps[7]);
			Assert.Contains("pos (440, 560, 2)", dumps[8]);
			Assert.DoesNotContain("pos (552, 560, 2)", dumps[8]);
			Assert.Contains("\"おつかれさま\"", dumps[9]);
			Assert.True(File.Exists(Path.Combine(run.Data, "cd", "header", "vo_YMT_002.dat")));

			// The film plays from the folder its download filled, then the film tab is back.
			string movie = Path.Combine(run.Data, "Texture", "animefilm", "af_YMT_001.mp4");
			Assert.Contains("PlayFullScreenMovie: " + movie, output);
			Assert.True(File.Exists(movie));
			Assert.Contains("\"風に揺れる髪\"", dumps[10]);

			// Each download is in the version list the next start checks.
			string list = File.ReadAllText(Path.Combine(run.Data, "save", "ver.txt"));
			foreach (string id in new[] { "st_YMTHON_01", "vo_YMT_001", "vo_YMT_002", "af_YMT_001" }) Assert.Contains(id, list);
		}
	}

	// The other tab: the login's 4th day gives the character's first audio extra, which the
	// tab lists as new beside the locked second one (its condition shown); it is downloaded on
	// demand, then plays.
	[Fact]
	public void AnAudioExtraFromTheLoginBonusIsListedDownloadedAndPlayed()
	{
		using (GameRun run = new GameRun(State("", "", "", 3, 1))) {
			string output = run.Play(GameRun.Boot + GameRun.TitleStart + GameRun.FirstBonus + GameRun.NoticeClose + TO_CHARA + OTHER_TAB
				+ "dump\n" + ITEM_1 + DL_OK + "dump\ntap 488 596\nwait 5\ndump\n");
			List<string> dumps = GameRun.Dumps(output);
			GameRun.AssertNoException(output);

			Assert.Contains("tex cd_YMT_001", dumps[0]);
			Assert.Contains("\"放課後のおしゃべり\"", dumps[0]);
			Assert.Contains("pos (368, 168, 3)  size 40x40  tex collection_chara", dumps[0]);
			Assert.Contains("\"ログイン5日目\"", dumps[0]);
			Assert.Contains("\"屋上ラジオ\"", dumps[1]);
			Assert.True(File.Exists(Path.Combine(run.Data, "cd", "header", "cd_YMT_001.dat")));
			// PLAY turns into STOP.
			Assert.DoesNotContain("pos (440, 560, 2)", dumps[2]);
			Assert.Contains("pos (552, 560, 2)", dumps[2]);
		}
	}

	// A download cancelled while it runs (the server stand-in answers slowly) goes back to the item's
	// tab and keeps nothing, for each kind: the still, the voice and the film stay off the device,
	// out of the version list, and the server hears of no completed download.
	[Fact]
	public void ACancelledDownloadKeepsNothing()
	{
		string items = State("\"st_YMTHON_01\"", "\"vo_YMT_001\"", "\"af_YMT_001\"");
		using (GameRun run = new GameRun(items)) {
			ConcurrentQueue<string> requests = new ConcurrentQueue<string>();
			run.Server.Log = requests.Enqueue;
			run.Server.DownloadTime = TimeSpan.FromSeconds(3);
			string output = run.Play(GameRun.LaterStartToMenu + TO_CHARA + ITEM_1 + DL_CANCEL + "dump\n"
				+ VOICE_TAB + ITEM_1 + DL_CANCEL + "dump\n" + FILM_TAB + ITEM_1 + DL_CANCEL + "dump\n");
			List<string> dumps = GameRun.Dumps(output);
			for (int i = 0; i < 6; i += 2) {
				Assert.Contains("\"ダウンロード中\"", dumps[i]);
				Assert.Contains("\"キャンセル\"", dumps[i]);
			}
			Assert.Contains("\"夕焼けの屋上\"", dumps[1]);
			Assert.Contains("\"朝のあいさつ\"", dumps[3]);
			Assert.Contains("\"風に揺れる髪\"", dumps[5]);

			Assert.False(File.Exists(Path.Combine(run.Data, "still", "header", "st_YMTHON_01.dat")));
			Assert.False(File.Exists(Path.Combine(run.Data, "cd", "header", "vo_YMT_001.dat")));
			Assert.False(File.Exists(Path.Combine(run.Data, "Texture", "animefilm", "af_YMT_001.unity3d")));
			string list = File.ReadAllText(Path.Combine(run.Data, "save", "ver.txt"));
			foreach (string id in new[] { "st_YMTHON_01", "vo_YMT_001", "af_YMT_001" }) Assert.DoesNotContain(id, list);
			Assert.Equal(3, requests.Count(r => r.Contains("/getDLDest.")));
			Assert.DoesNotContain(requests, r => r.Contains("/completeDL."));
		}
	}

	// An item already on the device opens without a download; a locked one (not owned) does not
	// open; with a single voice owned, NEXT has nowhere to go.
	[Fact]
	public void AnItemOnTheDeviceOpensAtOnceALockedOneNotAtAll()
	{
		using (GameRun run = new GameRun(State("", "\"vo_YMT_001\"", ""))) {
			ConcurrentQueue<string> requests = new ConcurrentQueue<string>();
			run.Server.Log = requests.Enqueue;
			string output = run.Play(GameRun.LaterStartToMenu + TO_CHARA + VOICE_TAB + "tap 876 268\nwait 100\ndump\n"
				+ ITEM_1 + DL_OK + BACK + ITEM_1 + "wait 300\ndump\ntap 712 596\nwait 100\ndump\n");
			List<string> dumps = GameRun.Dumps(output);
			Assert.Contains("tex collection_chara", dumps[0]);
			Assert.Contains("\"ボイス召喚\"", dumps[0]);
			Assert.Contains("\"おはよう\"", dumps[1]);
			Assert.Contains("\"おはよう\"", dumps[2]);
			Assert.Single(requests, r => r.Contains("/getDLDest."));
		}
	}
}
