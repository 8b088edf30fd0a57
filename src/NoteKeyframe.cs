/*
 * Holds one point of a note's path: a beat offset, a position, two control points and a scale.
 * Comparison orders keyframes by beat offset, so sorting a list of them puts them in time order.
 */
using System;
using UnityEngine;

[Serializable]
public class NoteKeyframe : IComparable<NoteKeyframe>
{
    protected float _beatOffset;
    protected Vector2 _position = Vector2.zero;
    /// <summary>
    /// Stored as Vector3 but read back through Vector2 properties, so any z value is dropped.
    /// </summary>
    protected Vector3 _left = Vector2.zero;
    protected Vector3 _right = Vector2.zero;
    protected float _scale = 1.0f;

    public float BeatOffset
    {
        get { return _beatOffset; }
    }

    public Vector2 Position
    {
        get { return _position; }
    }

    public Vector2 Left
    {
        get { return _left; }
    }

    public Vector2 Right
    {
        get { return _right; }
    }

    public float Scale
    {
        get { return _scale; }
    }

    public NoteKeyframe()
    {
    }

    public NoteKeyframe(float beatOffset, Vector2 position, Vector2 left, Vector3 right, float scale)
    {
        _beatOffset = beatOffset;
        _position = position;        
        _left = left;
        _right = right;
        _scale = scale;
    }

    public int CompareTo(NoteKeyframe other)
    {
        return BeatOffset.CompareTo(other.BeatOffset);
    }
}
