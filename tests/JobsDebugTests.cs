using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// Job 18: the debug build (-p:DebugTop=true, DBGDefine.RELEASE_FLAG false), where SceneMng.DBGTouch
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

	// Runs the debug build's Player on `main` against a server stand-in of its own, from a fresh data folder.
	private string PlayDebug(string input)
	{
		string dir = Path.Combine(m_build.Dir, Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "input.txt"), input);
		GameServer.Server server = new GameServer.Server(Path.Combine(dir, "server.json"));
		server.Log = null;
		int port = server.Start(0);
		try {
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
