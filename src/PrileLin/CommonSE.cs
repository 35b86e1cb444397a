/*
 * Follows the same staged pattern as CommonBGM for a fixed list of effect files under sound/se:
 * Load queues them, IsDone is polled, and Init builds one NASound per file and applies the saved
 * effect option. There is no current track: several effects can play at once, each addressed by
 * SE_TYPE, and this class never replays them. OptionVoicePlay plays an entry at a volume given by
 * the caller without changing m_volume.
 */
using System.Collections.Generic;

namespace PrileLin
{
	public class CommonSE
	{
		private const float MAX_VOLUME = 10f;

		/// <summary>
		/// Order must match SE_TYPE, whose values index this array and m_soundList.
		/// </summary>
		private static readonly string[] SE_STR =
		{
			"kamisama_se001",
			"kamisama_se003",
			"kamisama_se004",
			"kamisama_se005",
			"kamisama_se007",
			"kamisama_se008",
			"kamisama_se011",
		};
		public enum SE_TYPE
		{
			SE001 = 0,
			SE003,
			SE004,
			SE005,
			SE007,
			SE008,
			SE011,
		};

		private static CommonSE m_se = null;


		private NAFileMng m_file = null;
		private List<NASound> m_soundList = null;

		/// <summary>
		/// Stays 0 until Init calls SetVolume.
		/// </summary>
		private float m_volume;
		private bool m_is_init = false;

		private CommonSE()
		{
		}


		public static CommonSE Inst()
		{
			if (m_se == null)
			{
				m_se = new CommonSE();
			}

			return m_se;
		}

		public void Load()
		{
			m_file = new NAFileMng();
			m_soundList = new List<NASound>();
			for (int i = 0; i < SE_STR.Length; i++)
			{
				string path = "sound/se/" + SE_STR[i];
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
			for (int i = 0; i < SE_STR.Length; i++)
			{
				m_file.SetSelect(i);
				m_soundList.Add(new NASound());
				m_soundList[i].Initialize();
				m_soundList[i].VolumeMin(0f);
				m_soundList[i].VolumeMax(1f);
				m_soundList[i].SetAudioClip(m_file.GetAudio());
			}
			m_is_init = true;

			// Runs after m_is_init is set, since SetVolume returns early before that.
			SetVolume(NAFileSave.Inst().Option().se);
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
		}

		public void Play(SE_TYPE type)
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

			NADebug.Log("play_se:" + SE_STR[index]);

			// Volume is reapplied on each Play, so an entry last played by OptionVoicePlay returns
			// to the shared level.
			m_soundList[index].Volume(m_volume);
			m_soundList[index].Play();
		}

		public void Stop(SE_TYPE type)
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

			m_soundList[index].Stop();
		}
		public void Stop()
		{
			if (m_is_init == false)
			{
				return;
			}

			// Stops every entry, whether or not it is playing.
			for (int i = 0; i < m_soundList.Count; i++)
			{
				m_soundList[i].Stop();
			}
		}

		public void Pause(SE_TYPE type)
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

			m_soundList[index].Pause();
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

		//!< オプションシーン専用、ボイス再生
		public void OptionVoicePlay(SE_TYPE type, float vol)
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

			// vol is on the option scale, so 4 gives 0.4; it applies only to this entry until the
			// next Play or SetVolume.
			float volume = vol / MAX_VOLUME;
			m_soundList[index].Volume(volume);
			m_soundList[index].Play();
		}
	}
}
