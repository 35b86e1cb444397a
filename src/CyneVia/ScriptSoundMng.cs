/*
 * Keeps sounds driven by the script in three slot tables, for music, effects and voice, each keyed
 * by a selected slot number held per kind in m_select. Load wraps a clip in a new NASound and
 * stores it in the selected slot of the given kind, replacing and releasing any sound already
 * there. TagType then acts on sound tags: some change the selection, others fade, stop or start
 * the selected sound. Proc, run repeatedly, restarts looping music and replays effects that still
 * have repeats left. Voice is loaded, stopped and played only while the script play data has
 * voiceType set.
 */
using System.Collections.Generic;
using PrileLin;

namespace CyneVia
{
	public class ScriptSoundMng
	{
		private const float Volume = 0.1f;
		/// <summary>
		/// Set only in the constructor and returned by EndFlg; nothing in this class clears it.
		/// </summary>
		private bool m_endFlg;

		public ScriptSoundMng()
		{
			m_endFlg = true;
		}

		/// <summary>
		/// Values index m_select and match the type argument of Load; MAX is the array length, not
		/// a kind.
		/// </summary>
		private enum Type
		{
			BGM = 0,
			SE,
			VOICE,
			MAX,
		}

		private Dictionary<int, NASound> m_bgm = new Dictionary<int, NASound>();
		private Dictionary<int, NASound> m_se = new Dictionary<int, NASound>();
		private Dictionary<int, NASound> m_voice = new Dictionary<int, NASound>();

		/// <summary>
		/// One selected slot key per kind, all starting at 0; Load, sePlay, voicePlay and most tags
		/// act on the sound at this key.
		/// </summary>
		private int[] m_select = new int[(int)Type.MAX];

		#region 解放
		/// <summary>
		/// Afterwards all three tables are null, so Load, TagType, sePlay and voicePlay would throw
		/// NullReferenceException; Proc and bgmVolumeChange check for null.
		/// </summary>
		public void Release()
		{
			if (m_bgm != null)
			{
				foreach (NASound al in m_bgm.Values)
				{
					if (al == null)
					{
						continue;
					}

					al.Release();
				}

				m_bgm.Clear();
				m_bgm = null;
			}

			if (m_se != null)
			{
				foreach (NASound al in m_se.Values)
				{
					if (al == null)
					{
						continue;
					}

					al.Release();
				}

				m_se.Clear();
				m_se = null;
			}

			if (m_voice != null)
			{
				foreach (NASound al in m_voice.Values)
				{
					if (al == null)
					{
						continue;
					}

					al.Release();
				}

				m_voice.Clear();
				m_voice = null;
			}
		}
		#endregion

		#region Loadタグ
		/// <summary>
		/// A type outside BGM, SE and VOICE stores nothing. For example, with m_select[BGM] at 2
		/// and slot 2 already filled, that sound is released and replaced by the new one.
		/// </summary>
		public void Load(int type, UnityEngine.AudioClip audio)
		{
			if (audio == null)
			{
				return;
			}

			NASound sound = new NASound();
			sound.Initialize();
			sound.SetAudioClip(audio);

			switch (type)
			{
				case (int)Type.BGM:
					// The old sound is released before removal so its AudioSource component is
					// destroyed, and the Remove is needed because Add throws on a duplicate key.
					if (m_bgm.ContainsKey(m_select[(int)type]) == true)
					{
						m_bgm[m_select[(int)type]].Release();
						m_bgm[m_select[(int)type]] = null;
						m_bgm.Remove(m_select[(int)type]);
					}
					m_bgm.Add(m_select[(int)type], sound);
					break;
				case (int)Type.SE:
					if (m_se.ContainsKey(m_select[(int)type]) == true)
					{
						m_se[m_select[(int)type]].Release();
						m_se[m_select[(int)type]] = null;
						m_se.Remove(m_select[(int)type]);
					}
					m_se.Add(m_select[(int)type], sound);
					break;
				case (int)Type.VOICE:
					if (GameState.GetScriptPlayData().voiceType == true)
					{
						if (m_voice.ContainsKey(m_select[(int)type]) == true)
						{
							m_voice[m_select[(int)type]].Release();
							m_voice[m_select[(int)type]] = null;
							m_voice.Remove(m_select[(int)type]);
						}
						m_voice.Add(m_select[(int)type], sound);
					}
					break;
			}
		}
		#endregion

		#region 各タグ
		/// <summary>
		/// Arguments are read from text[1] onward; int.Parse and float.Parse throw on text that is
		/// not a number, and a missing argument throws IndexOutOfRangeException.
		/// </summary>
		public void TagType(int type, string[] text)
		{
			switch (type)
			{
				case (int)ScriptTag.Type.SOUND_BGM_SELECT:
					m_select[(int)Type.BGM] = int.Parse(text[1]);
					break;
				case (int)ScriptTag.Type.SOUND_BGM_FI:
					// Nothing happens if nothing was loaded into the
					// selected slot.
					if (m_bgm.ContainsKey(m_select[(int)Type.BGM]) == true)
					{
						m_bgm[m_select[(int)Type.BGM]].Loop(true);
						// The target volume is 0.1 times the music option, so an option of 5 gives
						// 0.5. Volume starts at 0 so the tween rises from silence, and text[1]
						// becomes the tween duration.
						m_bgm[m_select[(int)Type.BGM]].VolumeMax(0.1f * NAFileSave.Inst().Option().bgm);
						m_bgm[m_select[(int)Type.BGM]].Volume(0f);
						m_bgm[m_select[(int)Type.BGM]].FadeSpeed(float.Parse(text[1]));
						m_bgm[m_select[(int)Type.BGM]].FadeIn();
						m_bgm[m_select[(int)Type.BGM]].Play();
					}
					break;
				case (int)ScriptTag.Type.SOUND_BGM_FO:
					if (m_bgm.ContainsKey(m_select[(int)Type.BGM]) == true)
					{
						m_bgm[m_select[(int)Type.BGM]].VolumeMax(0.1f * NAFileSave.Inst().Option().bgm);
						m_bgm[m_select[(int)Type.BGM]].FadeSpeed(float.Parse(text[1]));
						m_bgm[m_select[(int)Type.BGM]].FadeOut();
					}
					break;
				case (int)ScriptTag.Type.SOUND_BGM_CF:
					if (m_bgm.ContainsKey(m_select[(int)Type.BGM]) == true)
					{
						// Cross-fade uses two explicit slot keys, text[1] fading out and text[2]
						// fading in, with text[3] as the shared duration. The guard checks only
						// the selected slot, so both keys must be loaded or the indexer throws
						// KeyNotFoundException.
						int fo = int.Parse(text[1]);
						int fi = int.Parse(text[2]);

						m_bgm[fo].FadeSpeed(float.Parse(text[3]));
						m_bgm[fo].FadeOut();

						m_bgm[fi].Loop(true);
						m_bgm[fi].VolumeMax(0.1f * NAFileSave.Inst().Option().bgm);
						m_bgm[fi].Volume(0f);
						m_bgm[fi].FadeSpeed(float.Parse(text[3]));
						m_bgm[fi].FadeIn();
						m_bgm[fi].Play();
					}
					break;
				case (int)ScriptTag.Type.SOUND_BGM_STOP:
					if (m_bgm.ContainsKey(m_select[(int)Type.BGM]) == true)
					{
						m_bgm[m_select[(int)Type.BGM]].Stop();
					}
					break;
				case (int)ScriptTag.Type.SOUND_SE_PLAY:
					// Only resets the selection to slot 0; playback itself is done by sePlay.
					m_select[(int)Type.SE] = 0;
					break;
				case (int)ScriptTag.Type.SOUND_SE_STOP:
					if (m_se.ContainsKey(m_select[(int)Type.SE]) == true)
					{
						m_se[m_select[(int)Type.SE]].Stop();
					}
					break;
				case (int)ScriptTag.Type.SOUND_VOICE_PLAY:
					m_select[(int)Type.VOICE] = 0;
					break;
				case (int)ScriptTag.Type.SOUND_VOICE_STOP:
					if (GameState.GetScriptPlayData().voiceType == true)
					{
						if (m_voice.ContainsKey(m_select[(int)Type.VOICE]) == true)
						{
							m_voice[m_select[(int)Type.VOICE]].Stop();
						}
					}
					break;
			}
		}
		#endregion

		public bool EndFlg()
		{
			return m_endFlg;
		}

		/// <summary>
		/// Reapplies the music option to tracks whose last fade was a fade-in, setting both the
		/// target and the current volume at once and starting them if they have stopped. Tracks
		/// that were faded out stay silent.
		/// </summary>
		public void bgmVolumeChange()
		{
			if (m_bgm != null)
			{
				foreach (NASound al in m_bgm.Values)
				{
					if (al.FadeInFlg() == true)
					{
						al.VolumeMax(0.1f * NAFileSave.Inst().Option().bgm);
						al.Volume(0.1f * NAFileSave.Inst().Option().bgm);
						if (!al.IsPlaying())
						{
							al.Play();
						}
					}
				}
			}
		}

		#region Proc
		/// <summary>
		/// cnt is kept as a count of remaining repeats that Proc uses up. For example, cnt 2 plays
		/// once now, then Proc replays the effect twice more as each play ends, three plays in all.
		/// </summary>
		public void sePlay(byte cnt)
		{
			if (m_se.ContainsKey(m_select[(int)Type.SE]) == true)
			{
				m_se[m_select[(int)Type.SE]].PlayCnt(cnt);
				m_se[m_select[(int)Type.SE]].Volume(0.1f * NAFileSave.Inst().Option().se);
				m_se[m_select[(int)Type.SE]].Play();
			}
		}

		public void voicePlay()
		{
			if (GameState.GetScriptPlayData().voiceType == true)
			{
				if (m_voice.ContainsKey(m_select[(int)Type.VOICE]) == true)
				{
					m_voice[m_select[(int)Type.VOICE]].Volume(0.1f * NAFileSave.Inst().Option().voice);
					m_voice[m_select[(int)Type.VOICE]].Play();
				}
			}
		}

		/// <summary>
		/// Returns false when voice is off, or when the selected key is not below the number of
		/// stored voices; otherwise it reads that entry by key.
		/// </summary>
		public bool voiceIsPlaying()
		{
			if (GameState.GetScriptPlayData().voiceType == true)
			{
				if (m_select[(int)Type.VOICE] >= m_voice.Count)
				{
					return false;
				}
				if (m_voice[m_select[(int)Type.VOICE]] != null)
				{
					return m_voice[m_select[(int)Type.VOICE]].IsPlaying();
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Meant to be called every frame. Music marked as looping is restarted whenever it is not
		/// playing, and an effect with a repeat count above zero has its count lowered by one each
		/// time it is restarted.
		/// </summary>
		public void Proc()
		{
			if (m_bgm != null)
			{
				foreach (NASound al in m_bgm.Values)
				{
					if (al.Loop() == true)
					{
						if (al.IsPlaying() == false)
						{
							al.Play();
						}
					}
				}
			}
			if (m_se != null)
			{
				foreach (NASound al in m_se.Values)
				{
					if (al.PlayCnt() > 0)
					{
						if (al.IsPlaying() == false)
						{
							al.PlayCnt((byte)(al.PlayCnt() - 1));
							al.Play();
						}
					}
				}
			}
		}
		#endregion
	}
}
