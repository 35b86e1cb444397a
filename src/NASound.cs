/*
 * Wraps one AudioSource, added as a component to a scene object found by name, and adds fade
 * tweens, a loop flag and a repeat counter that callers read back. The wrapper never replays a
 * sound by itself, so the loop flag and the count take effect only through a caller's per-frame
 * check. If the object is missing, no source is made: setters then do nothing while getters such
 * as IsPlaying throw. Fades tween the source volume toward m_volumeMax or m_volumeMin, clearing
 * m_flg until the tween completes.
 */
using UnityEngine;

public class NASound
{
	private AudioSource m_audiosource;
	/// <summary>
	/// Last volume set by Volume or reached by a fade-in; the Volume getter reads the source, not
	/// this field.
	/// </summary>
	private float m_volume = 1f;
	private float m_volumeMin = 0;
	private float m_volumeMax = 1f;
	private float m_speed = 0;
	private byte m_cnt = 0;
	/// <summary>
	/// False while a fade runs and true again on completion; EndFlg exposes it.
	/// </summary>
	private bool m_flg = true;
	private bool m_loopFlg = false;
	/// <summary>
	/// Stays true after a fade-in finishes and until FadeOut; ScriptSoundMng.bgmVolumeChange uses
	/// it to choose which tracks get the new volume.
	/// </summary>
	private bool m_FadeIn = false;
	private string m_filePath = string.Empty;
	private GoTween tweens;

	#region 初期処理
	public NASound()
	{
		m_flg = true;
		m_loopFlg = false;
		m_FadeIn = false;
	}

	public void Initialize()
	{
		Initialize("Non Set FilePath");
	}

	public void Initialize(string filePath)
	{
		// Each Initialize adds another AudioSource to the same object, so many sounds share one
		// GameObject and each must remove only its own component.
		GameObject audioObj = GameObject.Find("LoadSoundObject");
		if (audioObj != null)
		{
			m_audiosource = audioObj.AddComponent(typeof(AudioSource)) as AudioSource;
			m_audiosource.velocityUpdateMode = AudioVelocityUpdateMode.Auto;
			m_audiosource.playOnAwake = false;
			m_audiosource.volume = m_volume;
            // A pan level of 0 makes the source play fully in 2D.
            m_audiosource.panLevel = 0f;
            m_audiosource.pitch = 1f;
            m_audiosource.dopplerLevel = 1f;
            m_audiosource.minDistance = 0f;
			m_audiosource.maxDistance = 500f;
			m_audiosource.rolloffMode = AudioRolloffMode.Linear;
			m_audiosource.priority = 0;
			m_audiosource.bypassEffects = true;
			m_filePath = filePath;
		}
	}
	#endregion

	#region 解放
	public void Release()
	{
		if (tweens != null)
		{
			// The tween is ended and dropped before the component is destroyed, so it no longer
			// targets the source.
			tweens.complete();
			tweens.destroy();
			tweens = null;
		}

		if (m_audiosource != null)
		{
			m_audiosource.clip = null;
			Object.Destroy(m_audiosource);
			m_audiosource = null;
		}
	}
	#endregion

	#region フラグ取得
	public bool EndFlg()
	{
		return m_flg;
	}

	public bool FadeInFlg()
	{
		return m_FadeIn;
	}
	#endregion

	public void SetAudioClip(AudioClip audioclip)
	{
		if (m_audiosource != null)
		{
			m_audiosource.clip = audioclip;
		}
	}

	#region 各取得関係
	public void Play()
	{
		if (m_audiosource != null)
		{
			m_audiosource.Play();
			NADebug.Log(NADebug.LogUser.System, "NASound - Play - filePath: " + m_filePath);
		}
	}

	public void Pause()
	{
		if (m_audiosource != null)
		{
			m_audiosource.Pause();
		}
	}

	public void Stop()
	{
		if (m_audiosource != null)
		{
			m_audiosource.Stop();
		}
	}

	public bool IsPlaying()
	{
		return m_audiosource.isPlaying;
	}

	/// <summary>
	/// Only records the flag, and only when a source exists; it is not passed on to
	/// AudioSource.loop.
	/// </summary>
	public void Loop(bool flg)
	{
		if (m_audiosource != null)
		{
			m_loopFlg = flg;
		}
	}
	public bool Loop()
	{
		return m_loopFlg;
	}

	public void Volume(float volume)
	{
		m_volume = volume;
		if (m_audiosource != null)
		{
			m_audiosource.volume = volume;
		}
	}
	public float Volume()
	{
		return m_audiosource.volume;
	}

	public void VolumeMax(float max)
	{
		m_volumeMax = max;
	}
	public float VolumeMax()
	{
		return m_volumeMax;
	}

	public void VolumeMin(float min)
	{
		m_volumeMin = min;
	}
	public float VolumeMin()
	{
		return m_volumeMin;
	}

	/// <summary>
	/// Used as the tween duration of the next fade, not as a rate: a larger value gives a slower
	/// fade.
	/// </summary>
	public void FadeSpeed(float speed)
	{
		m_speed = speed;
	}

	/// <summary>
	/// A plain counter that ScriptSoundMng.Proc lowers after each replay.
	/// </summary>
	public void PlayCnt(byte cnt)
	{
		m_cnt = cnt;
	}
	public byte PlayCnt()
	{
		return m_cnt;
	}

	public void Pitch(float pitch)
	{
		if (m_audiosource != null)
		{
			m_audiosource.pitch = pitch;
		}
	}
	public float Pitch()
	{
		return m_audiosource.pitch;
	}

	public void Pan(float pan)
	{
		if (m_audiosource != null)
		{
			m_audiosource.pan = pan;
		}
	}
	public float Pan()
	{
		return m_audiosource.pan;
	}

	public void PanLevel(float panlevel)
	{
		if (m_audiosource != null)
		{
			m_audiosource.panLevel = panlevel;
		}
	}
	public float PanLevel()
	{
		return m_audiosource.panLevel;
	}

	public void DopplerLevel(float dopplerlevel)
	{
		if (m_audiosource != null)
		{
			m_audiosource.dopplerLevel = dopplerlevel;
		}
	}

	public void BypassEffects(bool bypassEffects)
	{
		if (m_audiosource != null)
		{
			m_audiosource.bypassEffects = bypassEffects;
		}
	}
	public bool BypassEffects()
	{
		return m_audiosource.bypassEffects;
	}

	public float NowTime()
	{
		return m_audiosource.time;
	}
	#endregion

	#region フェード
	/// <summary>
	/// Sets the starting volume, then tweens toward m_volumeMax.
	/// </summary>
	public void FadeIn(float volume)
	{
		Volume(volume);
		FadeIn();
	}

	/// <summary>
	/// Tweens the volume linearly from its current value to the maximum over m_speed seconds; a
	/// previous tween is stopped first without running its completion.
	/// </summary>
	public void FadeIn()
	{
		if (m_audiosource != null)
		{
			if (tweens != null)
			{
				tweens.destroy();
				tweens = null;
			}
			m_FadeIn = true;
			m_flg = false;
			// The tween drives the source's "volume" property directly, so m_volume lags until
			// FadeInCompleteEnd stores the reached value.
			tweens = new GoTween(m_audiosource, m_speed, new GoTweenConfig().setEaseType(GoEaseType.Linear).floatProp("volume", m_volumeMax).onComplete(FadeInCompleteEnd));
			Go.addTween(tweens);
		}
	}

	public void FadeOut(float volume)
	{
		Volume(volume);
		FadeOut();
	}

	public void FadeOut()
	{
		if (m_audiosource != null)
		{
			m_FadeIn = false;
			m_flg = false;
			// On completion the source is stopped, so a later Play starts at the volume the fade
			// left, normally m_volumeMin, unless Volume is called first.
			tweens = new GoTween(m_audiosource, m_speed, new GoTweenConfig().setEaseType(GoEaseType.Linear).floatProp("volume", m_volumeMin).onComplete(FadeOutCompleteEnd));
			Go.addTween(tweens);
		}
	}

	private void FadeInCompleteEnd(AbstractGoTween onComplete)
	{
		m_volume = m_audiosource.volume;
		m_flg = true;
	}

	private void FadeOutCompleteEnd(AbstractGoTween onComplete)
	{
		Stop();
		m_flg = true;
	}
	#endregion
}
