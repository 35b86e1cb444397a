using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using PrileLin;
using UnityEngine;
using Xunit;

// The tests share process-wide state (the host, the game's singletons), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as its start command runs it: the game and download server stand-in on a free port of
// 127.0.0.1, and the Player running `main` (or another behaviour) in a child process whose
// HTTP_PROXY points at that server, on an input script. The data folder and the server's players
// stay between Play calls, as between two starts of the app.
public sealed class GameRun : IDisposable
{
	// Input of the Player: taps (design pixels) of the layouts in tools/make_assets.py.
	public const string Boot = "wait 600\n";										// splash, app init, update, opening, title
	public const string TitleStart = "tap 568 428\nwait 400\n";					// title button 3
	public const string DialogOk = "tap 568 516\nwait 300\n";					// dialog_ll OK (reward, invite)
	public const string FirstBonus = "tap 568 576\nwait 100\n" + DialogOk;		// login stamp card, then its reward
	public const string Names = "tap 390 222\nwait 5\ntype 山田\nwait 10\ntap 746 222\nwait 5\ntype 花子\nwait 10\n";	// name entry
	public const string NameOk = "tap 568 540\nwait 150\n";						// default button 4
	public const string SmallOk = "tap 568 415\nwait 300\n";						// small common dialog
	public const string NoticeClose = "tap 568 540\nwait 300\n";					// dialog_info_new close
	// The first run from a fresh data folder to the menu: the title's start, the login stamp card
	// and its reward, the name entry, the notice.
	public const string FirstRunToMenu = Boot + TitleStart + FirstBonus + Names + NameOk + SmallOk;
	// A later start (the player has names and today's login) to the menu: the title's start, the notice closed.
	public const string LaterStartToMenu = Boot + TitleStart + NoticeClose;
	// Menu: main story, then its first story's page.
	public const string MenuToMainStory = "tap 326 210\nwait 150\ntap 444 206\nwait 150\n";
	// A part of the story stand-in skipped to its end: held up to the choice, the first answer, held on.
	public const string ToPartEnd = "hold 568 400 40\nwait 5\ntap 568 141\nwait 5\nhold 568 400 40\nwait 100\n";

	public const string MainStory = "BL_ST01000";

	public readonly GameServer.Server Server;
	public readonly string Data;
	private readonly string m_dir;
	private readonly int m_port;

	// state: the players the server starts with (its state file's JSON), else none.
	// catalogue: an edit of the server's catalogue.json (on a copy of its data folder), else none.
	public GameRun(string state = null, Func<string, string> catalogue = null)
	{
		m_dir = Path.Combine(Path.GetTempPath(), "gamerun-" + Guid.NewGuid().ToString("N"));
		Data = Path.Combine(m_dir, "data");
		Directory.CreateDirectory(Data);
		if (state != null) File.WriteAllText(Path.Combine(m_dir, "server.json"), state);
		string serverData = Path.Combine(AppContext.BaseDirectory, "data");
		if (catalogue != null) {
			string copy = Path.Combine(m_dir, "serverdata");
			foreach (string f in Directory.GetFiles(serverData, "*", SearchOption.AllDirectories)) {
				string to = Path.Combine(copy, Path.GetRelativePath(serverData, f));
				Directory.CreateDirectory(Path.GetDirectoryName(to));
				File.Copy(f, to);
			}
			string file = Path.Combine(copy, "catalogue.json");
			File.WriteAllText(file, catalogue(File.ReadAllText(file)));
			serverData = copy;
		}
		Server = new GameServer.Server(serverData, Path.Combine(m_dir, "server.json"));
		Server.Log = null;
		m_port = Server.Start(0);
	}

	public void Dispose()
	{
		Server.Stop();
		try { Directory.Delete(m_dir, true); } catch (IOException) { }
	}

	// Runs the Player on the input lines and gives back all it printed.
	public string Play(string input, string behaviours = "main", int frames = 20000)
	{
		string file = Path.Combine(m_dir, "input.txt");
		File.WriteAllText(file, input);
		string player = Path.Combine(AppContext.BaseDirectory, "Player.dll");
		ProcessStartInfo info = new ProcessStartInfo("dotnet") {
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		foreach (string a in (player + " " + behaviours).Split(' ')) info.ArgumentList.Add(a);
		foreach (string a in new[] { "--input", file, "--data", Data, "--frames", frames.ToString() }) info.ArgumentList.Add(a);
		info.Environment["HTTP_PROXY"] = "http://127.0.0.1:" + m_port;
		// The Player signs in as the HSP stand-in's default member, whatever this process holds.
		foreach (string name in new[] { "HSP_MEMBER_NO", "HSP_TICKET", "HSP_MEMBER_AGE", "HSP_MAINTENANCE" }) info.Environment.Remove(name);
		// The user's folders (Pictures, where a still is saved) are the run's own.
		info.Environment["HOME"] = m_dir;
		info.Environment.Remove("XDG_CONFIG_HOME");
		// Built outside the repository (--artifacts-path), the Player can't find Assets/ by walking up.
		if (!info.Environment.ContainsKey("GAME_ASSETS")) info.Environment["GAME_ASSETS"] = RepoAssets();
		using (Process p = Process.Start(info)) {
			var err = p.StandardError.ReadToEndAsync();
			string output = p.StandardOutput.ReadToEnd();
			Assert.True(p.WaitForExit(300000), "the Player did not stop");
			return output + err.Result;
		}
	}

	// Play, and no game message threw.
	public string PlayNoException(string input)
	{
		return AssertNoException(Play(input));
	}

	public static string AssertNoException(string output)
	{
		Assert.DoesNotContain("Exception", output);
		return output;
	}

	// The texts and texture names of each `dump` in the Player's output, in order.
	public static List<string> Dumps(string output)
	{
		List<string> dumps = new List<string>();
		foreach (string part in output.Split("] dump\n").AsSpan(1)) {
			int end = part.IndexOf("\n[frame ");
			dumps.Add(end >= 0 ? part.Substring(0, end) : part);
		}
		return dumps;
	}

	// The server's player of that uid (else its first), as its state file has it.
	public JsonNode Account(string uid = null)
	{
		foreach (JsonNode p in JsonNode.Parse(File.ReadAllText(Path.Combine(m_dir, "server.json"))).AsArray()) {
			if (uid == null || (string)p["uid"] == uid) return p;
		}
		return null;
	}

	// A request to the server stand-in as another client sends it (another player, another device).
	public string Ask(string query)
	{
		using (HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false })) {
			return client.GetStringAsync("http://127.0.0.1:" + Server.Port + "/" + query).Result;
		}
	}

	// Another player signs in with this member number; gives its uid.
	public string SignIn(string sno)
	{
		return (string)JsonNode.Parse(Ask("login.privilix?sno=" + sno))["uid"];
	}

	// The repository's Assets/ folder, beside the tests/ folder this file is in.
	private static string RepoAssets([CallerFilePath] string source = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "Assets"));
	}
}

// The game's classes in this process (no Player): a server stand-in of its own on a free port, a
// fresh data folder, and a fresh DataBase (another test may have released the shared one) talking
// to that server (in this process the proxy setting is not used).
public abstract class InProcessServer : IDisposable
{
	protected readonly GameServer.Server m_server;
	private readonly string m_dir;

	protected InProcessServer()
	{
		m_server = new GameServer.Server(null);
		m_server.Log = null;
		int port = m_server.Start(0);
		m_dir = Path.Combine(Path.GetTempPath(), "inprocess-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_dir);
		Host.PersistentDataPath = m_dir;
		NAFileSave.Inst().LoadInit();
		typeof(DataBase).GetField("m_db", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		DataBase.Inst().ChangeURL("127.0.0.1:" + port);
	}

	public virtual void Dispose()
	{
		m_server.Stop();
		Directory.Delete(m_dir, true);
	}
}
