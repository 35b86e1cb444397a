/*
 * A single shared player for a fixed list of music files under sound/bgm, indexed by BGM_TYPE. Use
 * goes in stages: Load queues the files, IsDone is polled until loading ends, and Init wraps each
 * clip in an NASound and applies the saved music option. Play, Stop, Pause and SetVolume then act
 * on one current track held in m_play_index. Proc, called repeatedly, starts the current track
 * again whenever it has stopped while m_is_play is set, which is how looping happens.
 */
using System.Collections.Generic;

namespace PrileLin
{
	public class CommonBGM
	{
		/// <summary>
		/// Option values are divided by this, so an option of 7 gives a volume of 0.7.
		/// </summary>
		private const float MAX_VOLUME = 10f;

		/// <summary>
		/// Order must match BGM_TYPE, whose values index both this array and m_soundList.
		/// </summary>
		private static readonly string[] BGM_STR =
		{
			"BGM_0001",
			"BGM_0008",
			"BGM_0015",
			"BGM_0019",
		};
		public enum BGM_TYPE
		{
			BGM001 = 0,
			BGM008,
			BGM015,
			BGM019,
		};

		private static CommonBGM m_bgm = null;


		private NAFileMng m_file = null;
		private List<NASound> m_soundList = null;

		/// <summary>
		/// -1 means no current track.
		/// </summary>
		private int m_play_index = -1;
		private float m_volume = 1;
		private bool m_is_play = false;
		private bool m_is_init = false;

		private CommonBGM()
		{
		}


		public static CommonBGM Inst()
		{
			if (m_bgm == null)
			{
				m_bgm = new CommonBGM();
			}

			return m_bgm;
		}

		public void Load()
		{
			m_file = new NAFileMng();
			m_soundList = new List<NASound>();
			for (int i = 0; i < BGM_STR.Length; i++)
			{
				string path = "sound/bgm/" + BGM_STR[i];
				m_file.Add(path);
			}
			m_file.LoadStart(false, 0);
		}

		public bool IsDone()
		{
			m_file.Proc();
			if (m_file.EndFlg() == true)
			{
				return true;
			}

			return false;
		}

		public void Init()
		{
			for (int i = 0; i < BGM_STR.Length; i++)
			{
				// The clip for entry i is taken after selecting i, pairing each list position with
				// the order of the paths added in Load.
				m_file.SetSelect(i);
				m_soundList.Add(new NASound());
				m_soundList[i].Initialize();
				m_soundList[i].VolumeMin(0);
				m_soundList[i].VolumeMax(1);
				m_soundList[i].SetAudioClip(m_file.GetAudio());
			}
			m_is_init = true;

			// Called after m_is_init is set, because SetVolume returns early otherwise.
			SetVolume(NAFileSave.Inst().Option().bgm);
		}

		public void Release()
		{
			if (m_file != null)
			{
				m_file.Release();
				m_file = null;
			}

			if (m_soundList != null)
			{
				for (int i = 0; i < m_soundList.Count; i++)
				{
					m_soundList[i].Release();
				}
				m_soundList.Clear();
				m_soundList = null;
			}

			m_is_init = false;
			m_is_play = false;
		}

		public void Play(BGM_TYPE type)
		{
			if (m_is_init == false)
			{
				return;
			}
			int index = (int)type;

			if (index >= m_soundList.Count)
			{
				NADebug.Log("不正な値");
				return;
			}

			// If the same track is already playing it is not restarted from the beginning.
			if (m_play_index == index)
			{
				//同じであれば、再生により音が途切れることが減る
				if (m_soundList[m_play_index].IsPlaying())
				{
					return;
				}
			}
			else
			{
				//違う再生音が流れていれば、停止する
				if ((m_play_index != -1) && 
					(m_play_index != index) && 
					(m_soundList[m_play_index].IsPlaying()))
				{
					Stop();
				}
			}

			m_play_index = index;

			m_soundList[index].Volume(m_volume);
			m_soundList[index].Play();
			m_is_play = true;
		}

		/// <summary>
		/// Resumes the current track and needs one: with m_play_index at -1 the indexer throws.
		/// </summary>
		public void Play()
		{
			if (m_is_init == false)
			{
				return;
			}

			m_soundList[m_play_index].Volume(m_volume);
			m_soundList[m_play_index].Play();
			m_is_play = true;
		}

		public void Stop()
		{
			if (m_is_init == false)
			{
				return;
			}

			// Only the upper bound is checked here; -1 is handled next as "nothing playing".
			if (m_play_index >= m_soundList.Count)
			{
				NADebug.Log("不正な値");
				return;
			}

			if (m_play_index == -1)
			{
				return;
			}

			m_soundList[m_play_index].Stop();
			m_play_index = -1;
			m_is_play = false;
		}

		public void Pause()
		{
			if (m_is_init == false)
			{
				return;
			}

			if (m_play_index >= m_soundList.Count)
			{
				NADebug.Log("不正な値");
				return;
			}

			if (m_play_index == -1)
			{
				return;
			}

			m_soundList[m_play_index].Pause();
			// Clears m_is_play so Proc does not restart the track, but keeps m_play_index so
			// Play() can resume it.
			m_is_play = false;
		}

		public void SetVolume(float vol)
		{
			if (m_is_init == false)
			{
				return;
			}

			m_volume = vol / MAX_VOLUME;

			for (int i = 0; i < m_soundList.Count; i++)
			{
				m_soundList[i].Volume(m_volume);
			}
		}
		public void Proc()
		{
			if (m_is_init == false)
			{
				return;
			}

			if (m_soundList == null)
			{
				return;
			}

			if (m_play_index >= m_soundList.Count)
			{
				NADebug.Log("不正な値");
				return;
			}

			if (m_is_play == false)
			{
				return;
			}

			// Volume is reapplied before each restart so an option change made through SetVolume
			// takes hold.
			if (!m_soundList[m_play_index].IsPlaying())
			{
				m_soundList[m_play_index].Volume(m_volume);
				m_soundList[m_play_index].Play();
			}
		}
	}
}
