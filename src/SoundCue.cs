using System;
using UnityEngine;

/// <summary>
/// A sound effect: one of its clips, picked at random, played on the cue's own AudioSource (given by
/// its SFXBank). After a play the cue rests for Cooldown seconds, counted down by AudioMgr, and a play
/// asked for meanwhile is refused. A looping cue plays at the music volume, any other at the SFX volume.
/// </summary>
[Serializable]
public class SoundCue
{
	public AudioClip[] Clips;
	public float Volume = 1f;
	public float Cooldown;
	public bool Loop;

	protected AudioClip _lastClip;

	private AudioSource m_Source;
	private float m_CooldownRemaining;

	internal void Attach(AudioSource source)
	{
		m_Source = source;
	}

	public virtual bool Play(float? volumeOverride = null)
	{
		return PlayClip(null, volumeOverride);
	}

	public virtual bool Play(Vector3 loc, float? volumeOverride = null)
	{
		return PlayClip(loc, volumeOverride);
	}

	public void Stop()
	{
		if (m_Source != null)
		{
			m_Source.Stop();
		}
	}

	public void ResetCooldown()
	{
		m_CooldownRemaining = 0f;
	}

	public void Update()
	{
		m_CooldownRemaining -= Time.deltaTime;
	}

	public bool IsCooldownReady()
	{
		return m_CooldownRemaining <= 0f;
	}

	private bool PlayClip(Vector3? loc, float? volumeOverride)
	{
		if (m_Source == null || Clips == null || Clips.Length == 0 || !IsCooldownReady())
		{
			return false;
		}
		AudioClip clip = Clips[UnityEngine.Random.Range(0, Clips.Length)];
		if (clip == null)
		{
			return false;
		}
		if (loc.HasValue)
		{
			m_Source.transform.position = loc.Value;
		}
		AudioMgr audioMgr = SubSystem<AudioMgr>.Instance;
		m_Source.clip = clip;
		m_Source.loop = Loop;
		m_Source.volume = Volume * (volumeOverride.HasValue ? volumeOverride.Value : (Loop ? audioMgr.MusicVolume : audioMgr.SfxVolume));
		m_Source.Play();
		_lastClip = clip;
		if (Cooldown > 0f)
		{
			m_CooldownRemaining = Cooldown;
			audioMgr.RequestCooldown(this);
		}
		return true;
	}
}
