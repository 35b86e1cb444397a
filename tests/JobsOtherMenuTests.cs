using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using Xunit;

// Job 14 of issue 12, the menu's "other" screen: the pages it opens on the web stand-in (the HSP
// stand-in prints the address), the transfer-code entry that moves the device to another member
// (the data is wiped, the app starts again and the story saves come back from the server), and
// "your info": rename, and a transfer code whose issue uploads the story saves first. Through the
// Player running `main` against the server stand-in (GameRun).
public class JobsOtherMenuTests
{
	// Taps (design pixels) of the layouts in tools/make_assets.py.
	private const string BOOT = "wait 600\n";
	private const string TITLE_START = "tap 568 428\nwait 300\n";
	private const string BONUS = "tap 568 516\nwait 100\n";								// the login bonus waiting
	private const string FIRST_BONUS = "tap 568 576\nwait 100\n" + BONUS;				// stamp card, then its reward
	private const string NOTICE_CLOSE = "tap 568 540\nwait 300\n";
	private const string OTHER = "tap 748 580\nwait 300\n";								// menu button 10
	private const string YOUR_INFO = "tap 246 170\nwait 300\n";							// other button 3
	private const string TRANSFER = "tap 246 470\nwait 10\n";							// other button 9
	private const string SMALL_OK = "tap 568 415\nwait 30\n";
	private const string ISSUE_CODE = "tap 246 480\nwait 120\n";						// your info button 4

	// Another member, the one whose transfer code is typed.
	private const string OTHER_MEMBER = "30000003";

	// A request to the server stand-in as another client sends it (another device).
	private static string Ask(GameRun run, string query)
	{
		using (HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false })) {
			return client.GetStringAsync("http://127.0.0.1:" + run.Server.Port + "/" + query).Result;
		}
	}

	private static List<string> Dumps(string output)
	{
		List<string> dumps = new List<string>();
		foreach (string part in output.Split("] dump\n").AsSpan(1)) {
			int end = part.IndexOf("\n[frame ");
			dumps.Add(end >= 0 ? part.Substring(0, end) : part);
		}
		return dumps;
	}

	private static JsonNode Player(GameRun run, string uid)
	{
		foreach (JsonNode p in JsonNode.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(run.Data), "server.json"))).AsArray()) {
			if ((string)p["uid"] == uid) return p;
		}
		return null;
	}

	// The first start makes this device's player; it gets its names as the name entry gives them.
	private static void Boot(GameRun run)
	{
		run.Play(BOOT);
		Ask(run, "setName.nhn?uid=100000001&lastname=山田&firstname=太郎");
	}

	// Job 14: the other menu opens its pages; the code of another member, typed on the transfer page,
	// wipes the data and starts again as that member, whose story save comes back from the server;
	// then "your info" renames the player, and issuing a transfer code uploads the saves first.
	[Fact]
	public void OtherMenuPagesTransferYourInfoAndCodeIssue()
	{
		using (GameRun run = new GameRun()) {
			Boot(run);
			// The other member, on the other device: named, with a save of the story it was reading.
			string uid = (string)JsonNode.Parse(Ask(run, "login.privilix?sno=" + OTHER_MEMBER))["uid"];
			Ask(run, "setName.nhn?uid=" + uid + "&lastname=佐藤&firstname=花子");
			Ask(run, "setStorySave.nhn?uid=" + uid + "&sid=KH_ST01001&epno=1&ptno=2&brno=0&stch=1111&isrd=1&clrd=0");
			// Something this device downloaded.
			string downloaded = Path.Combine(run.Data, "still", "header", "st_YMTHON_01.dat");
			Directory.CreateDirectory(Path.GetDirectoryName(downloaded));
			File.WriteAllText(downloaded, "{}");

			ConcurrentQueue<string> requests = new ConcurrentQueue<string>();
			run.Server.Log = requests.Enqueue;
			string output = run.Play("wait 200\n" + TITLE_START + BONUS + NOTICE_CLOSE + OTHER
				+ "tap 246 320\nwait 10\ntap 562 320\nwait 10\ntap 878 170\nwait 10\ntap 878 320\nwait 10\n"
				+ "tap 562 470\nwait 10\ntap 878 470\nwait 30\n"
				+ TRANSFER + "type TC" + OTHER_MEMBER + "\nwait 60\ndump\n" + SMALL_OK + "wait 600\ndump\n"
				+ TITLE_START + FIRST_BONUS + NOTICE_CLOSE + OTHER + YOUR_INFO
				+ "tap 250 192\ntype 鈴木\nwait 10\ntap 520 336\nwait 60\ndump\n" + SMALL_OK + ISSUE_CODE);
			List<string> dumps = Dumps(output);
			Assert.DoesNotContain("Exception", output);

			foreach (string page in new[] { "http://game.example/", "http://static.example/credit/index.html",
					"http://game-server.example/util/showCodeInput.nhn?uid=100000001", "https://hsp.example/ui/supports.cscenter",
					"https://hsp.example/ui/supports.faq", "https://game.example/campaign/index.nhn?uid=100000001" }) {
				Assert.Contains("HSP UI: open " + page + "\n", output);
			}

			Assert.Contains("アカウントが初期化\\nされました。", dumps[0]);
			Assert.Contains("\"ID:" + uid + "\"", dumps[1]);
			Assert.False(File.Exists(downloaded));
			Assert.True(File.Exists(Path.Combine(run.Data, "save", "script", "KH_ST01001.dat")));

			Assert.Contains("苗字、名前を保存しました。", dumps[2]);
			JsonNode player = Player(run, uid);
			Assert.Equal("鈴木", (string)player["lastname"]);
			Assert.Equal("花子", (string)player["firstname"]);
			// The one story with a save on the device went up before the code page opened.
			Assert.Single(requests, r => r.Contains("/setStorySave."));
			Assert.Equal(new[] { "KH_ST01001" }, player["saves"].AsObject().Select(p => p.Key));
			Assert.Contains("HSP UI: open https://hsp.example/ui/transfercode.issue\nHSP UI: transfer code TC" + OTHER_MEMBER, output);
		}
	}

	// Your info refuses an empty name and one over five characters as it says, and sends nothing.
	[Fact]
	public void YourInfoRefusesAnEmptyOrTooLongName()
	{
		using (GameRun run = new GameRun()) {
			Boot(run);
			ConcurrentQueue<string> requests = new ConcurrentQueue<string>();
			run.Server.Log = requests.Enqueue;
			string output = run.Play("wait 200\n" + TITLE_START + BONUS + NOTICE_CLOSE + OTHER + YOUR_INFO
				+ "tap 250 192\ntype\nwait 10\ntap 520 336\nwait 60\ndump\n" + SMALL_OK
				+ "tap 530 192\ntype あいうえおか\nwait 10\ndump\n" + SMALL_OK);
			List<string> dumps = Dumps(output);
			Assert.Contains("苗字、名前は必ず入力して下さい。", dumps[0]);
			Assert.Contains("5文字以上に設定できません。", dumps[1]);
			Assert.DoesNotContain(requests, r => r.Contains("/setName."));
			Assert.Equal("山田", (string)Player(run, "100000001")["lastname"]);
		}
	}

	// A code that is no member's, and this member's own code, leave the device as it is: no wipe,
	// no new start, the other menu stays.
	[Fact]
	public void ATransferCodeOfNoOtherMemberChangesNothing()
	{
		using (GameRun run = new GameRun()) {
			Boot(run);
			string own = (string)Player(run, "100000001")["sno"];
			string downloaded = Path.Combine(run.Data, "still", "header", "st_YMTHON_01.dat");
			Directory.CreateDirectory(Path.GetDirectoryName(downloaded));
			File.WriteAllText(downloaded, "{}");
			string output = run.Play("wait 200\n" + TITLE_START + BONUS + NOTICE_CLOSE + OTHER
				+ TRANSFER + "type 12345\nwait 60\n" + TRANSFER + "type TC" + own + "\nwait 60\ndump\n");
			Assert.Contains("transfer code 12345 not valid", output);
			Assert.Contains("transfer code TC" + own + " accepted", output);
			Assert.Contains("\"端末移行\"", Dumps(output)[0]);
			Assert.DoesNotContain("アカウントが初期化", output);
			Assert.True(File.Exists(downloaded));
		}
	}
}
