using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using PrileLin;
using UnityEngine;
using Xunit;

// The debug build (-p:DebugTop=true, DBGDefine.RELEASE_FLAG false), where SceneMng.DBGTouch
// opens DebugScene after 90 frames held in the top 40 px, and each scene DebugScene lists opens.
public class JobsDebugTests : IClassFixture<JobsDebugTests.DebugBuild>
{
	// The game built with -p:DebugTop=true into a folder of its own, once for the class.
	public sealed class DebugBuild : IDisposable
	{
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "debugtop-" + Guid.NewGuid().ToString("N"));
		public readonly string Player;

		public DebugBuild()
		{
			string log = Run("dotnet", null, "build", Path.Combine(Repo(), "stubs", "Player", "Player.csproj"),
				"-p:DebugTop=true", "--artifacts-path", Path.Combine(Dir, "art"), "-nodeReuse:false", "-v", "q", "-nologo");
			Player = Path.Combine(Dir, "art", "bin", "Player", "debug", "Player.dll");
			Assert.True(File.Exists(Player), log);
		}

		public void Dispose()
		{
			try { Directory.Delete(Dir, true); } catch (IOException) { }
		}
	}

	// The debug top's entries: the centre of each button (DebugScene: 88 + (i % 3) * 180, (i / 3) * 66,
	// 168x66; the last, "back", leads to the title), and what the scene it opens shows.
	private static readonly (int x, int y, string shows)[] ENTRIES = {
		(172, 33, "text \"Data Clear\""),			// SceneSampleMng
		(352, 33, "text \"枝番\""),					// TestScript
		(532, 33, "text \"BG Load\""),				// SceneBGTest
		(172, 99, "text \"Charg\""),				// SceneChargingTest
		(352, 99, "text \"free memory:"),			// SceneDeviceTest
		(532, 99, "\\(172, 33, [0-9.]+\\)  text \"Load\""),	// SceneFileTest
		(172, 165, "tex story_menu"),				// SceneGameMenu
		(352, 165, "text \"Stil\""),				// SceneHeaderTest
		(532, 165, "text \"KeyBoard\""),			// SceneKeyboardTest
		(172, 231, "text \"change\""),				// SceneSample00
		(352, 231, "tex bg_0001_03"),				// SceneSample03
		(532, 231, "text \"Dialog ON\""),			// SceneSample04
		(172, 297, "text \"down\""),				// SceneSample05
		(352, 297, "tex n01-c01-b01"),				// SceneSample06
		(532, 297, "text \"UnComp\""),				// SceneUnCompTest
		(172, 363, "text \"Update\""),				// SceneUpdateTest
		(172, 607, "tex title"),					// back to SceneTitle
	};

	// A long press in the top strip, away from the scenes' buttons, then the debug top's fade-in.
	private const string LONG_PRESS = "hold 1100 20 92\nwait 40\n";

	private readonly DebugBuild m_build;

	public JobsDebugTests(DebugBuild build)
	{
		m_build = build;
	}

	[Fact]
	public void DebugBuild_LongPressOpensTheDebugTopAndEachEntryOpensItsScene()
	{
		// From the title, then from inside each scene in turn: the long press, an entry, a dump.
		StringBuilder input = new StringBuilder(GameRun.Boot + LONG_PRESS + "dump\n");
		for (int i = 0; i < ENTRIES.Length; i++) {
			input.Append("tap " + ENTRIES[i].x + " " + ENTRIES[i].y + "\nwait 60\ndump\n");
			if (i < ENTRIES.Length - 1) input.Append(LONG_PRESS);
		}
		string output = PlayDebug(input.ToString());

		string[] screens = Regex.Split(output, @"\[frame \d+\] dump\n");
		Assert.Equal(ENTRIES.Length + 2, screens.Length);
		Assert.Contains("text \"Sample Menu\"", screens[1]);
		for (int i = 0; i < ENTRIES.Length; i++) {
			string screen = screens[i + 2];
			Assert.True(Regex.IsMatch(screen, ENTRIES[i].shows), "entry " + i + " did not open its scene:\n" + screen);
			Assert.DoesNotContain("text \"Sample Menu\"", screen);
		}
		GameRun.AssertNoException(output);
	}

	// TestScript (debug top entry 1) from its start (GRP, PRL, 01, 01, A): each field's right arrow
	// (x 574, a row of 66 each) pressed so many times, 決定, and the part skipped to its end.
	private static string TestScript(params int[] presses)
	{
		StringBuilder s = new StringBuilder(LONG_PRESS + "tap 352 33\nwait 60\n");
		for (int row = 0; row < presses.Length; row++) {
			for (int i = 0; i < presses[row]; i++) s.Append("tap 574 " + (53 + row * 66) + "\nwait 3\n");
		}
		return s.Append("tap 393 443\nwait 300\n" + GameRun.ToPartEnd).ToString();
	}

	// SceneSetParam (entry 0, then its Setting) sets the first ymthon choice to 2 and saves it;
	// TestScript plays a part of ヤマト編 (YMTHON_01_02A: its save holds that value and the part's own
	// choice, and the next part follows), the prologue's last part (GRPPRL_03_10C: read, its mission
	// cleared), a mini story (YMTMIN_01_01A) and the event story (GRPBAN01_01_01A), each read to its
	// end and followed by its story select, with the stories' downloads on the device.
	[Fact]
	public void DebugBuild_TestScriptPlaysEachStoryToItsEndAndGoesOn()
	{
		string dir = Path.Combine(m_build.Dir, Guid.NewGuid().ToString("N"));
		string output = PlayDebug(GameRun.Boot + LONG_PRESS + "tap 172 33\nwait 60\ntap 172 33\nwait 60\n"
			+ "tap 559 54\nwait 3\ntap 559 54\nwait 3\ntap 159 514\nwait 10\ndump\n"
			+ TestScript(1, 1, 0, 1) + "tap 437 415\nwait 30\ntap 568 415\nwait 60\ndump\nwait 240\n"
			+ TestScript(0, 0, 2, 9, 2) + "dump\ntap 568 516\nwait 240\ntap 568 516\nwait 240\ndump\n"
			+ TestScript(1, 5) + "wait 200\ndump\n"
			+ TestScript(0, 8) + "wait 200\ndump\n",
			dir, "BL_ST00000", "BL_ST01000", "BL_ST05000", "BL_ST04011");

		GameRun.AssertNoException(output);
		List<string> dumps = GameRun.Dumps(output);
		Assert.Matches("text \"ymthon_1_2_0_c001\"(.|\n)*text \"2\"", dumps[0]);
		Assert.Contains("text \"パート3\"", dumps[1]);
		Assert.Contains("text \"プロローグ読了\"", dumps[2]);
		Assert.Contains("text \"本編～恋のはじまり～\"", dumps[3]);
		Assert.Contains("tex icon_ymt_min01", dumps[4]);
		Assert.Contains("text \"番外編\"", dumps[5]);
		JsonNode account = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "server.json")))[0];
		Assert.Equal(new[] { "BL_ST00000", "BL_ST05000", "BL_ST04011" }, account["read"].AsArray().Select(n => (string)n));
		Assert.Equal(1001, (int)account["cleared"][0]);
		Host.PersistentDataPath = Path.Combine(dir, "data");
		NAFileSave save = new NAFileSave();
		save.ScriptLoad("BL_ST01000");
		Assert.Equal(2, save.ScriptSave().param.sel["ymthon_1_2_0_c001"]);
		Assert.True(save.ScriptSave().param.sel.ContainsKey("ymthon_1_1_1_c001"));
	}

	// SceneSample02 (entry 0, then its second button): → twice picks the first sound effect, Sound
	// Load fetches it from the sound folder and Sound Start plays it.
	[Fact]
	public void DebugBuild_TheSoundSampleLoadsAndPlaysASoundEffect()
	{
		string output = PlayDebug(GameRun.Boot + LONG_PRESS + "tap 172 33\nwait 60\ntap 352 33\nwait 60\n"
			+ "tap 352 251\nwait 5\ntap 352 251\nwait 5\ntap 172 317\nwait 90\ntap 352 317\nwait 10\n");

		GameRun.AssertNoException(output);
		Assert.Contains("time:0/1", output);
	}

	[Fact]
	public void DebugBuild_ShortOrLowPressStaysOnTheTitle()
	{
		// 89 frames in the strip, then 120 frames just below it (y 41): neither counts to 90.
		string output = PlayDebug(GameRun.Boot + "hold 1100 20 88\nhold 1100 41 120\nwait 40\ndump\n");

		Assert.Contains("tex title", output);
		Assert.DoesNotContain("text \"Sample Menu\"", output);
	}

	[Fact]
	public void ReleaseBuild_LongPressDoesNotOpenTheDebugTop()
	{
		using (GameRun run = new GameRun()) {
			string output = run.Play(GameRun.Boot + "hold 1100 20 120\nwait 40\ndump\n");

			Assert.Contains("tex title", output);
			Assert.DoesNotContain("text \"Sample Menu\"", output);
		}
	}

	// Runs the debug build's Player on `main` against a server stand-in of its own, from a fresh data
	// folder in dir (else a new one) that holds the downloads of the stories named (their zips unpacked).
	private string PlayDebug(string input, string dir = null, params string[] stories)
	{
		dir = dir ?? Path.Combine(m_build.Dir, Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "input.txt"), input);
		GameServer.Server server = new GameServer.Server(Path.Combine(dir, "server.json"));
		server.Log = null;
		int port = server.Start(0);
		try {
			using (HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false })) {
				foreach (string id in stories) {
					ZipFile.ExtractToDirectory(client.GetStreamAsync("http://127.0.0.1:" + port + "/dl/stories/" + id + ".zip").Result, Path.Combine(dir, "data"));
				}
			}
			return Run("dotnet", "http://127.0.0.1:" + port, m_build.Player, "main",
				"--input", Path.Combine(dir, "input.txt"), "--data", Path.Combine(dir, "data"));
		} finally {
			server.Stop();
		}
	}

	private static string Run(string program, string proxy, params string[] args)
	{
		ProcessStartInfo info = new ProcessStartInfo(program) {
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		foreach (string a in args) info.ArgumentList.Add(a);
		if (proxy != null) info.Environment["HTTP_PROXY"] = proxy;
		info.Environment["GAME_ASSETS"] = Path.Combine(Repo(), "Assets");
		using (Process p = Process.Start(info)) {
			var err = p.StandardError.ReadToEndAsync();
			string output = p.StandardOutput.ReadToEnd();
			Assert.True(p.WaitForExit(300000), program + " did not stop");
			return output + err.Result;
		}
	}

	// The repository: the folder above tests/, where this file is.
	private static string Repo([CallerFilePath] string source = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), ".."));
	}
}
