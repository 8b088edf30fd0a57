/*
 * Runtime freeze event that copies its beat and length from parsed chart data.
 */
using UnityEngine;

public class FreezeEvent : EventBase
{
    public float BeatDuration;

    public FreezeEvent(FreezeEventData data) : base(data)
    {
        BeatDuration = data.BeatDuration;
    }
}
