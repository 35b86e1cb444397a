using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// The menu's "other" screen: the pages it opens on the web stand-in (the HSP
// stand-in prints the address), the transfer-code entry that moves the device to another member
// (the data is wiped, the app starts again and the story saves come back from the server), and
// "your info": rename, and a transfer code whose issue uploads the story saves first. Through the
// Player running `main` against the server stand-in (GameRun).
public class JobsOtherMenuTests
{
	// Taps (design pixels) of the layouts in tools/make_assets.py.
	private const string OTHER = "tap 748 580\nwait 300\n";								// menu button 10
	private const string YOUR_INFO = "tap 246 170\nwait 300\n";							// other button 3
	private const string TRANSFER = "tap 246 470\nwait 10\n";							// other button 9
	private const string ISSUE_CODE = "tap 246 480\nwait 120\n";						// your info button 4

	// Another member, the one whose transfer code is typed.
	private const string OTHER_MEMBER = "30000003";

	// The first start makes this device's player; it gets its names as the name entry gives them.
	private static void Boot(GameRun run)
	{
		run.Play(GameRun.Boot);
		run.Ask("setName.nhn?uid=100000001&lastname=山田&firstname=太郎");
	}

	// The other menu opens its pages; the code of another member, typed on the transfer page,
	// wipes the data and starts again as that member, whose story save comes back from the server;
	// then "your info" renames the player, and issuing a transfer code uploads the saves first.
	[Fact]
	public void OtherMenuPagesTransferYourInfoAndCodeIssue()
	{
		using (GameRun run = new GameRun()) {
			Boot(run);
			// The other member, on the other device: named, with a save of the story it was reading.
			string uid = run.SignIn(OTHER_MEMBER);
			run.Ask("setName.nhn?uid=" + uid + "&lastname=佐藤&firstname=花子");
			run.Ask("setStorySave.nhn?uid=" + uid + "&sid=BL_ST01000&epno=1&ptno=2&brno=0&stch=1111&isrd=1&clrd=0");
			// Something this device downloaded.
			string downloaded = Path.Combine(run.Data, "still", "header", "st_YMTHON_01.dat");
			Directory.CreateDirectory(Path.GetDirectoryName(downloaded));
			File.WriteAllText(downloaded, "{}");

			ConcurrentQueue<string> requests = new ConcurrentQueue<string>();
			run.Server.Log = requests.Enqueue;
			string output = run.Play(GameRun.Boot + GameRun.TitleStart + GameRun.DialogOk + GameRun.NoticeClose + OTHER
				+ "tap 246 320\nwait 10\ntap 562 320\nwait 10\ntap 878 170\nwait 10\ntap 878 320\nwait 10\n"
				+ "tap 562 470\nwait 10\ntap 878 470\nwait 30\n"
				+ TRANSFER + "type TC" + OTHER_MEMBER + "\nwait 60\ndump\n" + GameRun.SmallOk + "wait 600\ndump\n"
				+ GameRun.TitleStart + GameRun.FirstBonus + GameRun.NoticeClose + OTHER + YOUR_INFO
				+ "tap 250 192\ntype 鈴木\nwait 10\ntap 520 336\nwait 60\ndump\n" + GameRun.SmallOk + ISSUE_CODE);
			List<string> dumps = GameRun.Dumps(output);
			GameRun.AssertNoException(output);

			foreach (string page in new[] { "http://game.example/", "http://static.example/credit/index.html",
					"http://game-server.example/util/showCodeInput.nhn?uid=100000001", "https://hsp.example/ui/supports.cscenter",
					"https://hsp.example/ui/supports.faq", "https://game.example/campaign/index.nhn?uid=100000001" }) {
				Assert.Contains("HSP UI: open " + page + "\n", output);
			}

			Assert.Contains("アカウントが初期化\\nされました。", dumps[0]);
			Assert.Contains("\"ID:" + uid + "\"", dumps[1]);
			Assert.False(File.Exists(downloaded));
			Assert.True(File.Exists(Path.Combine(run.Data, "save", "script", "BL_ST01000.dat")));

			Assert.Contains("苗字、名前を保存しました。", dumps[2]);
			JsonNode player = run.Account(uid);
			Assert.Equal("鈴木", (string)player["lastname"]);
			Assert.Equal("花子", (string)player["firstname"]);
			// The one story with a save on the device went up before the code page opened.
			Assert.Single(requests, r => r.Contains("/setStorySave."));
			Assert.Equal(new[] { "BL_ST01000" }, player["saves"].AsObject().Select(p => p.Key));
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
			string output = run.Play(GameRun.Boot + GameRun.TitleStart + GameRun.DialogOk + GameRun.NoticeClose + OTHER + YOUR_INFO
				+ "tap 250 192\ntype\nwait 10\ntap 520 336\nwait 60\ndump\n" + GameRun.SmallOk
				+ "tap 530 192\ntype あいうえおか\nwait 10\ndump\n" + GameRun.SmallOk);
			List<string> dumps = GameRun.Dumps(output);
			Assert.Contains("苗字、名前は必ず入力して下さい。", dumps[0]);
			Assert.Contains("5文字以上に設定できません。", dumps[1]);
			Assert.DoesNotContain(requests, r => r.Contains("/setName."));
			Assert.Equal("山田", (string)run.Account("100000001")["lastname"]);
		}
	}

	// A code that is no member's, and this member's own code, leave the device as it is: no wipe,
	// no new start, the other menu stays.
	[Fact]
	public void ATransferCodeOfNoOtherMemberChangesNothing()
	{
		using (GameRun run = new GameRun()) {
			Boot(run);
			string own = (string)run.Account("100000001")["sno"];
			string downloaded = Path.Combine(run.Data, "still", "header", "st_YMTHON_01.dat");
			Directory.CreateDirectory(Path.GetDirectoryName(downloaded));
			File.WriteAllText(downloaded, "{}");
			string output = run.Play(GameRun.Boot + GameRun.TitleStart + GameRun.DialogOk + GameRun.NoticeClose + OTHER
				+ TRANSFER + "type 12345\nwait 60\n" + TRANSFER + "type TC" + own + "\nwait 60\ndump\n");
			Assert.Contains("transfer code 12345 not valid", output);
			Assert.Contains("transfer code TC" + own + " accepted", output);
			Assert.Contains("\"端末移行\"", GameRun.Dumps(output)[0]);
			Assert.DoesNotContain("アカウントが初期化", output);
			Assert.True(File.Exists(downloaded));
		}
	}
}
