/*
 * Base for runtime chart events. Each event holds a beat and a one-shot triggered flag that Tick
 * sets once playback reaches that beat. Ordering compares beats. When two distinct notes are
 * within 0.1 beats, the comparison also assigns them left and right sides by x position.
 */
using UnityEngine;
using System;

public class EventBase : IComparable<EventBase>
{
    public float Beat { get; protected set; }
    public bool Triggered { get; protected set; }

    public EventBase()
    {
        Triggered = false;
        Beat = 0f;
    }

    public EventBase(NoteData data)
    {
        Triggered = false;
        Beat = data.Beat;
    }

    public EventBase(EventData data)
    {
        Triggered = false;
        Beat = data.Beat;
    }

    public void ResetTrigger()
    {
        Triggered = false;
    }

    /// <summary>
    /// Returns how far past its beat the event fired; for example, Beat 4 at elapsed 4.25 returns
    /// 0.25. Returns -1 before the beat, and after firing until ResetTrigger is called.
    /// </summary>
    public float Tick(float elapsedBeats)
    {
        if (!Triggered && elapsedBeats >= Beat)
        {
            Triggered = true;
            return elapsedBeats - Beat;
        }

        return -1f;
    }

    public int CompareTo(EventBase other)
    {
        int result = Beat.CompareTo(other.Beat);

        if (Mathf.Abs(Beat - other.Beat) <= 0.1f)
        {
            NoteEvent thisNote = this as NoteEvent;
            NoteEvent otherNote = other as NoteEvent;
            if (thisNote != null && otherNote != null && thisNote != otherNote)
            {
                if (thisNote.Position.x > otherNote.Position.x)
                {
                    thisNote.Side = NoteEvent.NoteSide.Right;
                    otherNote.Side = NoteEvent.NoteSide.Left;
                } else {
                    thisNote.Side = NoteEvent.NoteSide.Left;
                    otherNote.Side = NoteEvent.NoteSide.Right;
                }
            }
        }

        return result;
    }
}
