/*
 * Runtime event that copies the tempo from parsed chart data when constructed.
 */
using UnityEngine;

public class BPMChangeEvent : EventBase
{
    public float BPM { get { return m_bpm; } }

    private float m_bpm;

    public BPMChangeEvent(BPMChangeData data) : base(data)
    {
        m_bpm = data.BPM;
    }
}
