/*
 * Builds a playable note description from a NoteData record. The constructor copies the root
 * position, size and quantization, turns path nodes into keyframes in node order, and pulls
 * multi-tap offsets and hold length from the converter singletons. Everything is exposed through
 * read-only properties except Side, which callers may set after construction. The array properties
 * hand out copies, while Keyframes exposes the live list.
 */
using UnityEngine;

using System.Collections.Generic;


public class NoteEvent : EventBase 
{
    /// <summary>
    /// One extra tap inside a multi-tap note: its beat offset from the note and an optional
    /// quantization, which may be null.
    /// </summary>
    public class MultiTapOffset
    {
        public float _beatOffset;
        public Note.EQuantization? _quantization;

        public float BeatOffset
        { 
          get
          {
              return _beatOffset;
          }
        }

        public Note.EQuantization? Quantization
        {
            get
            {
                return _quantization;
            }
        }

        public MultiTapOffset(float beatOffset,Note.EQuantization? quantization)
        {
            _beatOffset = beatOffset;
            _quantization = quantization;
        }
    }

    public enum InterpolationMethod
    {
        Bezier,
        Linear,
        None
    }

    public enum NoteSide
    {
        None,
        Left,
        Right
    }

    public enum NoteType
    {
        Tap,
        Hold,
        Multi,
        Follow,
        Roll        
    }

    protected NoteType CurrentKind;
    protected Vector2 Origin = Vector2.zero;    
    protected float BaseSize = 0;    
    protected Note.EQuantization? BaseQuant = null;
    /// <summary>
    /// Stays 0 unless the data has a non-empty path.
    /// </summary>
    protected float DelayBeats = 0;
    /// <summary>
    /// Stays 0, and SampleQuant stays QuarterNote, unless the hold converter returns data.
    /// </summary>
    protected float HoldBeats = 0;    
    protected float PendingAngle = 0;
    protected Note.EQuantization SampleQuant = Note.EQuantization.QuarterNote;
    protected List<MultiTapOffset> TapOffsetList = new List<MultiTapOffset>();  
    protected List<NoteKeyframe> KeyframeList = new List<NoteKeyframe>();
    protected InterpolationMethod InterpolationMode = InterpolationMethod.Linear;

    // To which side of the gem the note attaches.
    protected NoteSide CurrentSide = NoteSide.None;

    public NoteType NoteKind
    {
        get
        {
            return CurrentKind;
        }
    }

    public Note.EQuantization? Quantization
    {
        get
        {
            return BaseQuant;
        }        
    }

    public Vector2 Position
    {
        get
        {
            return Origin;
        }
    }

    public float Size
    {
        get
        {
            return BaseSize;
        }
    }

    public float Delay
    {
        get
        {
            return DelayBeats;
        }
    }

    public float Duration
    {
        get
        {
            return HoldBeats;
        }
    }
    public Note.EQuantization SampleQuantization
    {
        get
        {
            return SampleQuant;
        }
    }

    /// <summary>
    /// Returns a new array on each call, so edits to it do not reach the event.
    /// </summary>
    public MultiTapOffset[] MultiTapOffsets
    {
        get
        {
            return TapOffsetList.ToArray();
        }
    }

    public float Angle
    {
        get
        {
            return PendingAngle;
        }
    }

    
    public NoteKeyframe[] KeyframeArray
    {
        get
        {
            return KeyframeList.ToArray();
        }
    }

    /// <summary>
    /// Unlike KeyframeArray, this is the backing list itself, so adding or removing entries here
    /// changes the event's keyframes.
    /// </summary>
    public List<NoteKeyframe> Keyframes
    {
        get
        {
            return KeyframeList;
        }
    }

    public InterpolationMethod Interpolation
    {
        get
        {
            return InterpolationMode;
        }
    }

    public NoteSide Side
    {
        get
        {
            return CurrentSide;
        }
        set
        {
            CurrentSide = value;
        }
    }

    public NoteEvent(NoteData data)
        : base(data)
    {
        // A path node at beat offset zero overwrites the root X and Y on the passed data itself,
        // so the caller's NoteData changes too. If several nodes sit at zero, the last one wins.
        if (data.Path != null && data.Path.Nodes.Count > 0)
        {
            foreach(NodeData nd in data.Path.Nodes)
            {
            
                    if (Mathf.Abs(nd.BeatOffset) < float.Epsilon)
                    {
                        data.X = nd.X;
                        data.Y = nd.Y;
                    }
            
            }
        }

        Origin.x = data.X;
        Origin.y = data.Y;
        BaseSize = data.Size;      
        BaseQuant = data.Quant;

        if (data.Path != null && data.Path.Nodes.Count > 0)
        {
            DelayBeats = data.Path.Delay;

            // Keyframe 0 always carries the root position and size, with zero control points. The
            // keyframes that follow keep the path's node order, not a sorted order.
            KeyframeList.Add(new NoteKeyframe(0, new Vector2(data.X, data.Y), Vector2.zero, Vector2.zero, data.Size));
            
            foreach (NodeData node in data.Path.Nodes)
            {                
                //This would be a node that is at the exact same position
                //and same time as the note's root node
                if (Mathf.Abs(node.BeatOffset) < float.Epsilon)
                {
                    continue;
                }
                
                KeyframeList.Add(new NoteKeyframe(node.BeatOffset, new Vector2(node.X, node.Y), Vector2.zero, Vector2.zero, node.Size));
            }
        }

        // Store taps.
        TapNoteData tapData = JsonNoteConverter.Instance.GetTapDataFromNote(data);

        // A null result means the note has no multi-tap data, and the offset list stays empty.
        MultiTapNoteData multiTapData = MultiTapJsonNoteConverter.Instance.GetTapDataFromNote(data);
        if (multiTapData != null)
        {
            foreach (TapData tap in multiTapData.Taps)
            {
                // Each tap keeps its own beat offset and quantization, in the converter's list
                // order.
                TapOffsetList.Add(new MultiTapOffset(tap.BeatOffset,tap.Quant));
            }
        }

        // Store hold data.        
        HoldNoteData holdData = HoldJsonNoteConverter.Instance.GetHoldDataFromNote(data);
        if (holdData != null)
        {
            HoldBeats = holdData.BeatDuration;            
            SampleQuant = holdData.SampleQuant;
        }
    }
}
