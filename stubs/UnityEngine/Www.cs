// Stand-in for the Unity engine (UnityEngine namespace, Unity 4 API shape): downloads and loaded
// assets. WWW makes a real HTTP request through HttpClient (which follows the HTTP_PROXY setting) and
// is polled with isDone; file:// and Android's jar:file://<dataPath>!/assets/X (read from
// Assets/StreamingAssets/X) are read at once. An AssetBundle here is the downloaded file itself: its
// mainAsset is a Texture2D for image bytes, an AudioClip for sound bytes, else a TextAsset.
// Resources.Load reads Assets/Resources/<path>.<any extension>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		private static readonly HttpClient s_http = new HttpClient();
		internal static int s_inFlight;

		private readonly string m_url;
		private volatile bool m_done;
		private string m_error;
		private byte[] m_bytes = new byte[0];
		private CancellationTokenSource m_cancel;
		private Texture2D m_texture;
		private AssetBundle m_assetBundle;

		public WWW(string url) : this(url, null) { }

		// With a form the request is a POST.
		public WWW(string url, WWWForm form)
		{
			m_url = url;
			string file = LocalPath(url);
			if (file != null) {
				if (File.Exists(file)) {
					m_bytes = File.ReadAllBytes(file);
				} else {
					m_error = "Couldn't open file " + file;
				}
				m_done = true;
				return;
			}
			Interlocked.Increment(ref s_inFlight);
			m_cancel = new CancellationTokenSource();
			Fetch(form != null, m_cancel.Token);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		private async void Fetch(bool post, CancellationToken cancel)
		{
			try {
				using (HttpRequestMessage req = new HttpRequestMessage(post ? HttpMethod.Post : HttpMethod.Get, m_url)) {
					if (post) req.Content = new ByteArrayContent(new byte[0]);
					using (HttpResponseMessage res = await s_http.SendAsync(req, cancel)) {
						m_bytes = await res.Content.ReadAsByteArrayAsync(cancel);
						if (!res.IsSuccessStatusCode) m_error = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
			} catch (Exception e) {
				m_error = e.Message;
			} finally {
				m_done = true;
				Interlocked.Decrement(ref s_inFlight);
			}
		}

		// The file a file:// or jar:file:// URL names (query dropped), or null for any other URL.
		private static string LocalPath(string url)
		{
			string path;
			if (url.StartsWith("jar:file://")) {
				path = url.Substring(11);
				int assets = path.IndexOf("!/assets/");
				if (assets >= 0) path = Path.Combine(Application.dataPath, "StreamingAssets", path.Substring(assets + 9));
			} else if (url.StartsWith("file://")) {
				path = url.Substring(7);
			} else {
				return null;
			}
			int query = path.IndexOf('?');
			return query >= 0 ? path.Substring(0, query) : path;
		}

		public bool isDone { get { return m_done; } }
		public float progress { get { return m_done ? 1f : 0f; } }
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_bytes; } }
		public ThreadPriority threadPriority { get; set; }

		public string text
		{
			get {
				string s = Encoding.UTF8.GetString(m_bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public Texture2D texture
		{
			get {
				if (m_texture == null && m_done) m_texture = Texture2D.FromBytes(m_bytes, Name());
				return m_texture;
			}
		}

		public AssetBundle assetBundle
		{
			get {
				if (m_assetBundle == null && m_done && m_error == null) m_assetBundle = new AssetBundle(AssetBundle.Asset(m_bytes, Name()));
				return m_assetBundle;
			}
		}

		public AudioClip GetAudioClip(bool threeD, bool stream)
		{
			return AudioClip.FromBytes(m_bytes, Name());
		}

		public void Dispose()
		{
			if (m_cancel != null) m_cancel.Cancel();
		}

		// The file name the URL ends in, without extension: the name of what is loaded from it.
		private string Name()
		{
			string path = m_url.Split('?')[0];
			return Path.GetFileNameWithoutExtension(path);
		}
	}

	public sealed class WWWForm
	{
	}

	public enum ThreadPriority
	{
	}

	public sealed class AssetBundle : Object
	{
		private Object m_mainAsset;

		internal AssetBundle(Object mainAsset)
		{
			m_mainAsset = mainAsset;
		}

		public Object mainAsset { get { return m_mainAsset; } }

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && m_mainAsset != null) Destroy(m_mainAsset);
			m_mainAsset = null;
		}

		// The asset file bytes stand for: an image, a sound, or else text/binary data.
		internal static Object Asset(byte[] data, string name)
		{
			if (Texture2D.IsImage(data)) return Texture2D.FromBytes(data, name);
			if (AudioClip.IsSound(data)) return AudioClip.FromBytes(data, name);
			TextAsset text = new TextAsset(data);
			text.name = name;
			return text;
		}
	}

	public class TextAsset : Object
	{
		private byte[] m_bytes;

		internal TextAsset(byte[] bytes)
		{
			m_bytes = bytes;
		}

		public byte[] bytes { get { return m_bytes; } }
	}

	public static class Resources
	{
		private static Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();

		// Assets/Resources/<path> with whatever extension it has: images give a Texture2D, .ttf/.otf a
		// Font, sounds an AudioClip, anything else a TextAsset; null when there is no such file.
		public static Object Load(string path)
		{
			Object obj;
			if (m_loaded.TryGetValue(path, out obj) && !obj.m_destroyed) return obj;
			string full = Path.Combine(Application.dataPath, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*")) {
				string ext = Path.GetExtension(file).ToLowerInvariant();
				if (ext == ".meta") continue;
				string name = Path.GetFileNameWithoutExtension(file);
				if (ext == ".ttf" || ext == ".otf") {
					obj = Font.FromFile(name);
				} else {
					byte[] data = File.ReadAllBytes(file);
					obj = ext == ".png" || ext == ".jpg" || ext == ".jpeg" ? Texture2D.FromBytes(data, name) : AssetBundle.Asset(data, name);
				}
				m_loaded[path] = obj;
				return obj;
			}
			return null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object obj = Load(path);
			return obj != null && systemTypeInstance.IsInstanceOfType(obj) ? obj : null;
		}

		public static void UnloadUnusedAssets() { }
	}
}
