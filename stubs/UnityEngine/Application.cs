// Stand-in for the Unity engine (UnityEngine namespace, Unity 4 API shape): application, log, time,
// screen, input and the device calls. Time moves 1/30 s a frame as the host runs them; the screen is
// 1136x640 landscape; Input holds what the host fed it this frame (mouse, keys; no touches);
// Application.Quit asks the host to stop; Debug.Log writes a line to standard output; movies and URLs
// are printed, not played.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		private static string m_dataPath;

		public static int targetFrameRate { get; set; }

		public static string persistentDataPath { get { return Host.PersistentDataPath; } }

		// The repository's Assets/ folder: the first one found walking up from the program, or GAME_ASSETS.
		public static string dataPath
		{
			get {
				if (m_dataPath != null) return m_dataPath;
				m_dataPath = Environment.GetEnvironmentVariable("GAME_ASSETS");
				for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); string.IsNullOrEmpty(m_dataPath) && dir != null; dir = dir.Parent) {
					if (Directory.Exists(Path.Combine(dir.FullName, "Assets"))) m_dataPath = Path.Combine(dir.FullName, "Assets");
				}
				if (string.IsNullOrEmpty(m_dataPath)) m_dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
				return m_dataPath;
			}
		}

		public static string loadedLevelName { get { return Host.LevelName; } }

		public static void Quit()
		{
			Host.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}

		// There is no screen to capture; the file it would write is printed.
		public static void CaptureScreenshot(string filename)
		{
			Console.WriteLine("CaptureScreenshot: " + filename);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message == null ? "Null" : message.ToString());
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogError(object message)
		{
			Log(message);
		}
	}

	public static class Time
	{
		internal static float s_time;
		private static Stopwatch m_clock = Stopwatch.StartNew();

		public static float deltaTime { get { return 1f / 30f; } }

		public static float realtimeSinceStartup { get { return (float)m_clock.Elapsed.TotalSeconds; } }
	}

	public static class Screen
	{
		internal static int s_width = 1136;
		internal static int s_height = 640;

		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }

		public static Resolution currentResolution
		{
			get {
				Resolution r = new Resolution();
				r.width = s_width;
				r.height = s_height;
				return r;
			}
		}

		public static ScreenOrientation orientation { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static int sleepTimeout { get; set; }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public enum ScreenOrientation
	{
		Portrait = 1,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Input
	{
		internal static Vector3 s_mouse;
		internal static bool s_held, s_down, s_up;
		internal static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return s_mouse; } }

		public static bool GetMouseButton(int button) { return button == 0 && s_held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }

		// A fed key is down for exactly one frame.
		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key); }

		// The host feeds the mouse, never touches.
		public static int touchCount { get { return 0; } }

		public static Touch GetTouch(int index)
		{
			return new Touch();
		}

		// No accelerometer: the device lies still.
		public static Vector3 acceleration { get { return Vector3.zero; } }
	}

	public struct Touch
	{
		public TouchPhase phase { get; }
		public Vector2 deltaPosition { get; }
	}

	public enum TouchPhase
	{
		Moved = 1,
	}

	public enum KeyCode
	{
		Escape = 27,
	}

	public static class Handheld
	{
		public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Console.WriteLine("PlayFullScreenMovie: " + path);
		}
	}

	public enum FullScreenMovieControlMode
	{
		CancelOnInput = 2,
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFit = 1,
	}

	public static class iPhoneUtils
	{
		public static void PlayMovieURL(string path, Color bgColor, iPhoneMovieControlMode controlMode, iPhoneMovieScalingMode scalingMode)
		{
			Console.WriteLine("PlayMovieURL: " + path);
		}
	}

	public enum iPhoneMovieControlMode
	{
		CancelOnInput = 2,
	}

	public enum iPhoneMovieScalingMode
	{
		AspectFill = 2,
	}

	// Downloads are not cached (WWW.LoadFromCacheOrDownload always downloads), so there is nothing to clean.
	public static class Caching
	{
		public static bool CleanCache()
		{
			return true;
		}
	}
}
