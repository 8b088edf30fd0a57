/*
 * Plays one music track through the required AudioSource, exposes SFX, music and announcer volumes
 * stored in prefs, and each frame turns the source's sample position into a smoothed track time
 * and an offset visual time. PlayMusic resets every timing field and captures the visual offset.
 * Update then advances them while music plays and reports a zero step otherwise, so PlaybackStep
 * shows no motion while paused or stopped. Update also ticks each SoundCue passed to
 * RequestCooldown and drops it once its cooldown is ready.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioMgr : SubSystem<AudioMgr>
{
    public float DefaultSFXVolume = 0.8f;
    public float DefaultMusicVolume = 0.8f;
    public float DefaultAnnouncerVolume = 0.8f;
    /// <summary>
    /// Cues waiting on a cooldown. A cue added twice is ticked twice per frame until both copies
    /// are removed.
    /// </summary>
    List<SoundCue> m_sfxCooldowns = new List<SoundCue>();

    public float SFXLevelMapping = 0.4f;
    public float AnnouncerSFXLevelMapping = 0.8f;
    public float MusicLevelMapping = 0.5f;

    public SystemSFX SFX;
    public AnnouncerSFX Announcer;
    public SystemLoops MusicLoops;

    protected float lastPlaybackStep;
    protected float playbackElapsed;
    protected float playbackAccumulated;
    protected float playbackOffset;
    public float AdditionalVisualOffset;
    float m_visualOffset;
    float m_trackTime;
    float m_sampleTime;
    float m_lastSampleTime;
    float m_lastTrackTime;
    float m_lastVisualTime;


    protected override void OnInitialized()
    {
        base.OnInitialized();        
    }

    protected override AudioMgr GetInstance()
    {
        return this;
    }

    /// <summary>
    /// The effective level is the stored setting times the mapping; with the defaults, 0.8 × 0.4
    /// gives 0.32.
    /// </summary>
    public float SfxVolume
    {
        get { return SfxVolumeSetting * SFXLevelMapping; }
    }

    public float AnnouncerVolume
    {
        get { return AnnouncerVolumeSetting * AnnouncerSFXLevelMapping; }
    }

    public float MusicVolume
    {
        get { return MusicVolumeSetting * MusicLevelMapping; }
    }

    /// <summary>
    /// SFX volume.  Value 0.0 - 1.0.
    /// </summary>
    public float SfxVolumeSetting
    {
        get
        {
            return SubSystem<DataStoreMgr>.Instance.GetFloat(DataStoreType.Prefs, "sfx_volume", DefaultSFXVolume, true);
        }
        set
        {
            // Clamped to 0–1 before saving, so 1.5 is stored as 1.
            SubSystem<DataStoreMgr>.Instance.SetFloat(DataStoreType.Prefs, "sfx_volume", UnityEngine.Mathf.Clamp01(value), true);
        }
    }

    /// <summary>
    /// Music volume.  Value 0.0 - 1.0.
    /// </summary>
    public float MusicVolumeSetting
    {
        get
        {
            return SubSystem<DataStoreMgr>.Instance.GetFloat(DataStoreType.Prefs, "music_volume", DefaultMusicVolume, true);
        }
        set
        {
            SubSystem<DataStoreMgr>.Instance.SetFloat(DataStoreType.Prefs, "music_volume", UnityEngine.Mathf.Clamp01(value), true);
        }
    }

    /// <summary>
    /// Announcer volume.  Value 0.0 - 1.0.
    /// </summary>
    public float AnnouncerVolumeSetting
    {
        get
        {
            return SubSystem<DataStoreMgr>.Instance.GetFloat(DataStoreType.Prefs, "announcer_volume", DefaultAnnouncerVolume, true);
        }
        set
        {
            SubSystem<DataStoreMgr>.Instance.SetFloat(DataStoreType.Prefs, "announcer_volume", UnityEngine.Mathf.Clamp01(value), true);
        }
    }

    public bool IsMusicPlaying 
    { 
        get { return audio.isPlaying; } 
    }

    public float PlaybackStep
    {
        get { return lastPlaybackStep; }
    }

    public float PlaybackElapsed
    {
        get { return playbackElapsed; }
    }

    public float PlaybackAccumulated
    {
        get { return playbackAccumulated; }
    }

    public float PlaybackOffset
    {
        get { return playbackOffset; }
    }

    public float MusicRemaining
    {
        // Measured against playbackElapsed, which includes the visual offset, rather than against
        // the source position. The result is 0 when no clip is loaded.
        get { return audio.clip != null ? audio.clip.length - playbackElapsed : 0f; }
    }

    public float VisualPlaybackTime
    {
        get { return AdditionalVisualOffset + SubSystem<GameplayMgr>.Instance.VisualOffset; }
    }

    /// <summary>
    /// Plays a music track.
    /// Note: This will replace/restart the current music track!
    /// </summary>
    /// <param name="clip">Music track to play.</param>
    public void PlayMusic(AudioClip clip, bool loop = false)
    {
        // Captured even when clip is null; in that case nothing else changes and the current track
        // keeps playing.
        m_visualOffset = VisualPlaybackTime;

        if (clip != null)
        {
            audio.clip = clip;
            // Volume is applied here at the start of a track. A later change to MusicVolumeSetting
            // is not pushed to the source by this class.
            audio.volume = MusicVolume;
            audio.loop = loop;

            audio.Play();

            playbackOffset = 0f;
            lastPlaybackStep = 0f;
            playbackElapsed = 0f;
            playbackAccumulated = 0f;

            m_trackTime = 0f;
            m_sampleTime = 0f;
            m_lastTrackTime = 0f;
            m_lastSampleTime = 0f;
            m_lastVisualTime = 0f;
        }
    }

    /// <summary>
    /// Pauses the music track.
    /// </summary>
    public void PauseMusic()
    {
        if (audio.clip != null)
        {
            if (audio.isPlaying)
            {
                audio.Pause();
            }
        }
    }

    /// <summary>
    /// Resumes the music track.
    /// </summary>
    public void ResumeMusic()
    {
        if (audio.clip != null)
        {
            if (!audio.isPlaying)
            {
                audio.Play();
            }
        }
    }

    /// <summary>
    /// Stops the music track.
    /// </summary>
    public void StopMusic()
    {
        audio.Stop();
    }

    
    public void Update()
    {
        // Iterates a copy so that cues can be removed from the list inside the loop without
        // breaking the enumeration.
        var cooldowns = m_sfxCooldowns.ToArray();
        foreach (var cue in cooldowns)
        {
            cue.Update();
            if (cue.IsCooldownReady())
            {
                m_sfxCooldowns.Remove(cue);
            }
        }

        if (IsMusicPlaying)
        {
            // Source position in seconds; for example, 88200 samples at 44100 Hz is 2.0 s.
            m_sampleTime = (float)audio.timeSamples / audio.clip.frequency;

            if (m_sampleTime > 0f)
            {
                // During the first second the track time follows the sample position directly.
                // After that it advances by frame time, which gives smoother steps.
                if (m_trackTime <= 1f)
                {
                    m_trackTime = m_sampleTime;
                }
                else
                {
                    m_trackTime += UnityEngine.Time.deltaTime;
                }

                // This runs only when the sample position has moved on. If the frame-time clock
                // ran ahead, for example 5.03 against 5.00, it is pulled back to 5.00; if it lags,
                // it is left alone, so the clock never leads the newest sample position.
                if (m_sampleTime > m_lastSampleTime)
                {
                    float dtTimeDiff = m_trackTime - m_sampleTime;
                    if (dtTimeDiff > 0f)
                    {
                        m_trackTime = m_sampleTime;
                    }
                    m_lastSampleTime = m_sampleTime;
                }
            }

            float fTrackStep = m_trackTime - m_lastTrackTime;
            playbackAccumulated += fTrackStep;
            m_lastTrackTime = m_trackTime;

            // Visual time is track time plus the offset captured in PlayMusic, floored at 0. With
            // an offset of -0.1 it stays 0 until the track passes 0.1 s. Because playbackElapsed
            // sums these steps from 0, it ends up equal to this visual time.
            float fVisualTime = UnityEngine.Mathf.Max(m_trackTime + m_visualOffset, 0f);
            lastPlaybackStep = fVisualTime - m_lastVisualTime;
            playbackElapsed += lastPlaybackStep;
            m_lastVisualTime = fVisualTime;
        }
        else
        {
            // A zero step while paused or stopped keeps consumers from advancing; the running
            // totals keep their values.
            lastPlaybackStep = 0f;
        }
    }

    public void RequestCooldown(SoundCue sfxCue)
    {
        m_sfxCooldowns.Add(sfxCue);
    }
}
