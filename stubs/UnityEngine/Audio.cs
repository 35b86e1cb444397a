// Stand-in for the Unity engine (UnityEngine namespace, Unity 4 API shape): audio. No sound is made.
// A clip knows its length (a WAV's real length from its header; other sounds a short default), and an
// AudioSource that plays a clip reports isPlaying for that long in game time, then stops.
using System;
using System.Text;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		private const float DEFAULT_LENGTH = 1f;		// what a clip lasts when its bytes don't tell

		internal float m_length = DEFAULT_LENGTH;

		public float length { get { return m_length; } }

		internal static bool IsSound(byte[] d)
		{
			if (d == null || d.Length < 4) return false;
			string head = Encoding.ASCII.GetString(d, 0, 4);
			return head == "RIFF" || head == "OggS" || head.StartsWith("ID3") || (d[0] == 0xFF && (d[1] & 0xE0) == 0xE0);
		}

		internal static AudioClip FromBytes(byte[] d, string name)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			// RIFF/WAVE: length = size of the data chunk / bytes per second from the fmt chunk.
			if (d != null && d.Length >= 12 && Encoding.ASCII.GetString(d, 0, 4) == "RIFF" && Encoding.ASCII.GetString(d, 8, 4) == "WAVE") {
				int byteRate = 0, dataSize = 0;
				for (int i = 12; i + 8 <= d.Length; ) {
					string id = Encoding.ASCII.GetString(d, i, 4);
					int size = BitConverter.ToInt32(d, i + 4);
					if (id == "fmt " && i + 16 <= d.Length) byteRate = BitConverter.ToInt32(d, i + 16);
					if (id == "data") dataSize = size;
					if (size < 0) break;
					i += 8 + size + (size & 1);
				}
				if (byteRate > 0) clip.m_length = (float)dataSize / byteRate;
			}
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		private bool m_playing;
		private float m_start;			// game time the clip would have started, counting pauses out
		private float m_pausedAt = -1;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float pan { get; set; }
		public float panLevel { get; set; }
		public float dopplerLevel { get; set; }
		public float minDistance { get; set; }
		public float maxDistance { get; set; }
		public int priority { get; set; }
		public bool bypassEffects { get; set; }
		public bool playOnAwake { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		public AudioVelocityUpdateMode velocityUpdateMode { get; set; }

		public bool isPlaying
		{
			get { return m_playing && m_pausedAt < 0 && clip != null && time < clip.length; }
		}

		public float time
		{
			get {
				if (!m_playing || clip == null) return 0;
				float t = m_pausedAt >= 0 ? m_pausedAt : Time.s_time - m_start;
				return Math.Min(t, clip.length);
			}
		}

		// Plays from the start, or goes on from where Pause left it.
		public void Play()
		{
			if (m_playing && m_pausedAt >= 0) {
				m_start = Time.s_time - m_pausedAt;
			} else {
				m_start = Time.s_time;
			}
			m_pausedAt = -1;
			m_playing = true;
		}

		public void Pause()
		{
			if (m_playing && m_pausedAt < 0) m_pausedAt = Time.s_time - m_start;
		}

		public void Stop()
		{
			m_playing = false;
			m_pausedAt = -1;
		}
	}

	public enum AudioRolloffMode
	{
		Linear = 1,
	}

	public enum AudioVelocityUpdateMode
	{
		Auto = 0,
	}
}
