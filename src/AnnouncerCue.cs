using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Handles overlapping sound effect cues
/// </summary>
[System.Serializable]
public class AnnouncerCue : SoundCue
{
    /// <summary>
    /// What to do when a request for a cue is made while it's still playing
    /// </summary>
    public enum OverlapHandler
    {
        Ignore,
        Cue,
        Overlap
    }
    
    /// <summary>
    /// Overlap/ignore handling
    /// </summary>
    public AnnouncerCue.OverlapHandler overlapHandler = OverlapHandler.Cue;
    
    /// <summary>
    /// Structure for queued overlapping sound effects
    /// </summary>
    protected struct QueuePlay
    {
        public AnnouncerCue cue;
        public float? volumeOverride;
        public Vector3? location;
    }
    
    /// <summary>
    /// The time remaining for the previous sound effect to play
    /// </summary>
    protected static float cooldownRemaining = 0f;
    /// <summary>
    /// The sound effect queue for overlapped plays
    /// </summary>
    protected static Queue<QueuePlay> queuedPlays = new Queue<QueuePlay>();
    
    /// <summary>
    /// Tick the overlap timer and sound effect queue if necessary
    /// </summary>
    public static void Tick()
    {
        // Must run once per frame. The cooldown and queue are static, so they are shared by every
        // AnnouncerCue.
        cooldownRemaining -= Time.deltaTime;
        if (cooldownRemaining < 0f)
        {
            // Clamped so a long frame leaves no negative time, and the cooldown restarts from
            // zero.
            cooldownRemaining = 0f;
            
            // At most one queued line starts per tick. Its own cooldown then holds back the next
            // one.
            if (queuedPlays.Count > 0)
            {
                QueuePlay play = queuedPlays.Dequeue();
                
                // A queued play without a location came from the 2D Play.
                if (!play.location.HasValue)
                    play.cue.PlayGlobal(play.volumeOverride);
                else
                    play.cue.PlayAt(play.location.Value, play.volumeOverride);
            }
        }
    }
    
    /// <summary>
    /// Play (in 2D)
    /// </summary>
    /// <param name="volumeOverride">Set this to non-null to override the default volume for this SFX</param>
    public override bool Play(float? volumeOverride = default(float?))
    {
        Vector3? location = default(Vector3?);
        // True means the request was ignored or queued rather than played now.
        if (TryPlayOrQueue(location, volumeOverride))
            return false;
            
        // A null override falls back to the global announcer volume.
        if (!base.Play(volumeOverride.HasValue ? volumeOverride.Value : SubSystem<AudioMgr>.Instance.AnnouncerVolume))
            return false;
        
        // The cooldown starts only after a play succeeds.
        StartCooldown();
        return true;
    }
    
    /// <summary>
    /// Play (in 3D)
    /// </summary>
    /// <param name="location">The world location to play this sound effect from</param>
    public override bool Play(Vector3 location, float? volumeOverride = default(float?))
    {
        if (TryPlayOrQueue(location, volumeOverride))
            return true;
        
        if (!base.Play(location, volumeOverride.HasValue ? volumeOverride.Value : SubSystem<AudioMgr>.Instance.AnnouncerVolume))
            return false;
        
        StartCooldown();
        return true;
    }
    
    /// <summary>
    /// Play in 2D without overlap handling and start the cooldown
    /// </summary>
    protected bool PlayGlobal(float? volumeOverride = default(float?))
    {
        // This skips TryPlayOrQueue so a line taken from the queue is not queued again.
        if (!base.Play(volumeOverride.HasValue ? volumeOverride.Value : SubSystem<AudioMgr>.Instance.AnnouncerVolume))
            return false;
        
        StartCooldown();
        return true;
    }
    
    /// <summary>
    /// Play in 3D without overlap handling and start the cooldown
    /// </summary>
    protected bool PlayAt(Vector3 location, float? volumeOverride = default(float?))
    {
        if (!base.Play(location, volumeOverride.HasValue ? volumeOverride.Value : SubSystem<AudioMgr>.Instance.AnnouncerVolume))
            return false;
        
        StartCooldown();
        return true;
    }
    
    /// <summary>
    /// Handle overlapping based on the setting of the overlapHandler property
    /// </summary>
    protected bool TryPlayOrQueue(Vector3? location, float? volumeOverride)
    {
        // A non-empty queue also blocks new requests after the cooldown has expired, so they
        // cannot jump ahead of queued lines.
        if (cooldownRemaining > 0f || queuedPlays.Count > 0)
        {
            switch (overlapHandler)
            {
            case OverlapHandler.Ignore:
                return true;
            case OverlapHandler.Cue:
                {
                    QueuePlay play = new QueuePlay();
                    play.cue = this;
                    play.location = location;
                    play.volumeOverride = volumeOverride;
                    // The queue has no size limit. Every blocked request with Cue set adds an
                    // entry.
                    queuedPlays.Enqueue(play);
                    return true;
                }
            case OverlapHandler.Overlap:
                // False lets the caller play immediately on top of the current line.
                return false;
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// Update our overlap timers
    /// </summary>
    protected void StartCooldown()
    {
        // Taking the max keeps a shorter overlapping clip from cutting the wait. For example, with
        // 2s left and a 1.5s clip, the cooldown stays at 2s.
        cooldownRemaining = Mathf.Max(cooldownRemaining, (_lastClip != null) ? _lastClip.length : 0f);
    }
}
