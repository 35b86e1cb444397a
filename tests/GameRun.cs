using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The tests share process-wide state (the host, the game's singletons), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as its start command runs it: the game and download server stand-in on a free port of
// 127.0.0.1, and the Player running `main` (or another behaviour) in a child process whose
// HTTP_PROXY points at that server, on an input script. The data folder and the server's players
// stay between Play calls, as between two starts of the app.
public sealed class GameRun : IDisposable
{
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

	// The repository's Assets/ folder, beside the tests/ folder this file is in.
	private static string RepoAssets([CallerFilePath] string source = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "Assets"));
	}
}
