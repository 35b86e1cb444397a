// Stand-in for the Unity player (the host that loads a scene and runs its frames): a console program.
//   Player <Class> [<Class> ...] [--input FILE] [--data DIR] [--frames N] [--level NAME]
// Loads a scene (named NAME for Application.loadedLevelName; unnamed by default) of one GameObject
// holding the named MonoBehaviours of the game (the first enabled),
// then runs 30 frames a second of game time: this frame's input, Update, FrameTick, OnGUI. It stops at
// Application.Quit, when the input is used up and the game has been idle (no WWW in flight) for 90
// frames, or at the frame cap; then every behaviour hears OnDestroy.
// Input file, one action a line (design pixels 1136x640, origin top left; # starts a comment):
//   tap X Y | drag X1 Y1 X2 Y2 | hold X Y N (pressed N frames, then up) | key Escape | click TEXT | type TEXT | wait N | pause | dump
//   | clock H:mm (moves the device clock to the nearest such time)
//   | sleep S (S seconds of wall time pass between two frames, for screens timed by the clock)
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Player
{
	private const int IDLE_FRAMES = 90;			// idle frames after the input before the run ends
	private const int DRAG_FRAMES = 10;			// frames a drag takes to move from start to end
	private const double FRAME_MS = 1000.0 / 30;	// real time a frame takes while a WWW is in flight

	// The scene object's name: the game looks its sounds' object up by this name (NASound).
	private const string SCENE_OBJECT = "LoadSoundObject";

	// One frame of input (or, when !m_frame, something done between frames, as dump).
	private class Step
	{
		public string m_line;			// the input line, printed when its first step runs
		public Action m_act;
		public bool m_frame = true;
	}

	public static int Main(string[] args)
	{
		return Run(args);
	}

	public static int Run(string[] args)
	{
		List<string> classes = new List<string>();
		string input = null, data = null;
		int frames = 20000;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--input" && i + 1 < args.Length) input = args[++i];
			else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else if (args[i] == "--frames" && i + 1 < args.Length) frames = int.Parse(args[++i]);
			else if (args[i] == "--level" && i + 1 < args.Length) Host.LevelName = args[++i];
			else classes.Add(args[i]);
		}
		if (classes.Count == 0) {
			Console.Error.WriteLine("usage: Player <Class> [<Class> ...] [--input FILE] [--data DIR] [--frames N] [--level NAME]");
			return 2;
		}

		Type[] types = new Type[classes.Count];
		Assembly game = Assembly.Load("Game");
		for (int i = 0; i < classes.Count; i++) {
			types[i] = FindBehaviour(game, classes[i]);
			if (types[i] == null) {
				Console.Error.WriteLine("Player: no MonoBehaviour named " + classes[i] + " in the Game assembly");
				return 2;
			}
		}

		Queue<Step> steps = new Queue<Step>();
		if (input != null) {
			foreach (string raw in File.ReadAllLines(input)) {
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				List<Step> parsed;
				try {
					parsed = Parse(line);
				} catch (FormatException) {
					parsed = null;
				}
				if (parsed == null) {
					Console.Error.WriteLine("Player: can't read input line: " + line);
					return 2;
				}
				foreach (Step s in parsed) steps.Enqueue(s);
			}
		}

		if (data != null) {
			Directory.CreateDirectory(data);
			Host.PersistentDataPath = Path.GetFullPath(data);
		}

		Host.LoadScene(SCENE_OBJECT, types);
		int idle = 0;
		Stopwatch clock = new Stopwatch();
		while (Host.Frame < frames) {
			clock.Restart();
			Host.BeginFrame();
			while (steps.Count > 0) {
				Step s = steps.Dequeue();
				if (s.m_line != null) Console.WriteLine("[frame " + Host.Frame + "] " + s.m_line);
				s.m_act();
				if (s.m_frame) break;
			}
			Host.Update();
			if (!Host.OnGUI()) Console.WriteLine("[frame " + Host.Frame + "] (the click found no button with that text)");
			if (Host.QuitRequested) {
				Console.WriteLine("[frame " + Host.Frame + "] Application.Quit");
				break;
			}
			idle = steps.Count == 0 && Host.Idle ? idle + 1 : 0;
			if (idle >= IDLE_FRAMES) break;
			// While the game waits on the network, frames take real time, so its frame-counted
			// timeouts last as long as they say.
			if (!Host.Idle) {
				double left = FRAME_MS - clock.Elapsed.TotalMilliseconds;
				if (left > 0) Thread.Sleep((int)left);
			}
		}
		Host.Unload();
		Console.Out.Flush();
		return Host.Errors > 0 ? 1 : 0;
	}

	// A MonoBehaviour class of the game, by its name (with or without namespace).
	private static Type FindBehaviour(Assembly game, string name)
	{
		Type type = game.GetType(name);
		if (type == null) {
			foreach (Type t in game.GetTypes()) {
				if (t.Name == name) type = t;
			}
		}
		return type != null && typeof(MonoBehaviour).IsAssignableFrom(type) ? type : null;
	}

	private static List<Step> Parse(string line)
	{
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(w[0].Length).Trim();
		List<Step> steps = new List<Step>();
		switch (w[0]) {
		case "tap":
			if (w.Length != 3) return null;
			Vector2 p = Point(w[1], w[2]);
			steps.Add(Mouse(p, true));
			steps.Add(Mouse(p, true));
			steps.Add(Mouse(p, false));
			break;
		case "drag":
			if (w.Length != 5) return null;
			Vector2 from = Point(w[1], w[2]), to = Point(w[3], w[4]);
			steps.Add(Mouse(from, true));
			for (int i = 1; i <= DRAG_FRAMES; i++) {
				float t = (float)i / DRAG_FRAMES;
				steps.Add(Mouse(new Vector2(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t), true));
			}
			steps.Add(Mouse(to, false));
			break;
		case "hold":
			int held;
			if (w.Length != 4 || !int.TryParse(w[3], out held) || held < 1) return null;
			Vector2 at = Point(w[1], w[2]);
			for (int i = 0; i < held; i++) steps.Add(Mouse(at, true));
			steps.Add(Mouse(at, false));
			break;
		case "key":
			KeyCode key;
			if (w.Length != 2 || !Enum.TryParse(w[1], out key)) return null;
			steps.Add(new Step { m_act = () => Host.Key(key) });
			break;
		case "click":
			steps.Add(new Step { m_act = () => Host.Click(rest) });
			break;
		case "type":
			steps.Add(new Step { m_act = () => Host.Type(rest) });
			break;
		case "wait":
			int n;
			if (w.Length != 2 || !int.TryParse(w[1], out n)) return null;
			for (int i = 0; i < n; i++) steps.Add(new Step { m_act = () => { } });
			break;
		case "clock":
			DateTime hm;
			if (w.Length != 2 || !DateTime.TryParseExact(w[1], "H:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out hm)) return null;
			steps.Add(new Step { m_act = () => SetClock(hm.Hour * 60 + hm.Minute), m_frame = false });
			break;
		case "sleep":
			double secs;
			if (w.Length != 2 || !double.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out secs)) return null;
			steps.Add(new Step { m_act = () => Thread.Sleep(TimeSpan.FromSeconds(secs)), m_frame = false });
			break;
		case "pause":
			steps.Add(new Step { m_act = () => Host.Pause(true) });
			steps.Add(new Step { m_act = () => Host.Pause(false) });
			break;
		case "dump":
			steps.Add(new Step { m_act = () => Host.Dump(Console.Out), m_frame = false });
			break;
		default:
			return null;
		}
		if (steps.Count > 0) steps[0].m_line = line;
		return steps;
	}

	// The device's clock moved to the nearest H:mm (within 12 hours of what it shows), as a tester
	// sets a phone's clock: the local zone's offset from UTC changes by the difference, in a zone
	// file that TZ names, which DateTime.Now reads once its cached zone is dropped.
	private static void SetClock(int minutes)
	{
		DateTime now = DateTime.Now;
		int delta = ((minutes - (now.Hour * 60 + now.Minute)) % 1440 + 1440) % 1440;
		if (delta >= 720) delta -= 1440;
		int off = (int)Math.Round((now - DateTime.UtcNow).TotalMinutes) + delta;
		string file = Path.GetTempFileName();
		using (BinaryWriter writer = new BinaryWriter(File.Create(file))) {
			// TZif version 2 (RFC 8536): the version 1 and 2 blocks, each with one local time type
			// and no transitions, then an empty footer.
			for (int block = 0; block < 2; block++) {
				writer.Write("TZif2"u8.ToArray());
				writer.Write(new byte[15]);
				foreach (int n in new[] { 0, 0, 0, 0, 1, 4 }) writer.Write(System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(n));
				writer.Write(System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(off * 60));
				writer.Write((ushort)0);
				writer.Write("DEV\0"u8.ToArray());
			}
			writer.Write("\n\n"u8.ToArray());
		}
		Environment.SetEnvironmentVariable("TZ", file);
		TimeZoneInfo.ClearCachedData();
		Console.WriteLine("[frame " + Host.Frame + "] clock now " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
		File.Delete(file);
	}

	// Design pixels (origin top left) to Unity screen pixels (origin bottom left).
	private static Vector2 Point(string x, string y)
	{
		float dx = float.Parse(x, CultureInfo.InvariantCulture), dy = float.Parse(y, CultureInfo.InvariantCulture);
		return new Vector2(dx, Screen.height - dy);
	}

	private static Step Mouse(Vector2 p, bool pressed)
	{
		return new Step { m_act = () => Host.Mouse(p.x, p.y, pressed) };
	}
}
