/*
 * Drives one note of a beat-timed tap game from a NoteEvent. Init places and scales the note
 * inside its parent Playspace, decides its tap type and takes Tap objects from the
 * PlaybackSequencer pools. Tick then runs each frame with the current beat: it builds path nodes a
 * few beats ahead along the event's keyframes, picks a fade state, ticks the taps, the indicator
 * and the nodes, moves the note along its path, recolours the background mesh and returns dead
 * taps and nodes to the pools. PreCache has to run before the first TickColorAndAlpha, because
 * that method uses the renderer and vertex buffers PreCache sets up. The static _PreviousBeat and
 * _sameBeatCount are shared by every note.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Note : MonoBehaviour
{
    /// <summary>
    /// Shared palettes, each a NoteColor built from three colours. Being static readonly, every
    /// note reads the same instances.
    /// </summary>
    public static class Colors
    {
        public static readonly NoteColor HalfNoteColor = new NoteColor(new Color(1, 0, 0),
            new Color(1, 0.6078f, 0), new Color(1, 1, 0.7294f));

        public static readonly NoteColor QuarterNoteColor = new NoteColor(new Color(0, 0.2941f, 0.902f),
            new Color(0.1686f, 0.949f, 0.949f), new Color(1, 1, 1));

        public static readonly NoteColor EightNoteColor = new NoteColor(new Color(0.0275f, 0.815f, 0),
            new Color(0.686f, 0.968f, 0.043f), new Color(1, 1, 1));

        public static readonly NoteColor TwelfthNoteColor = new NoteColor(
            (new Color(0.5216f, 0, 0.7098f)), new Color(1, 0, 1),
            new Color(0.9686f, 0.8431f, 1));

        public static readonly NoteColor SixteethNoteColor = new NoteColor((new Color(0.925f, 0.651f, 0)),
            new Color(0.956f, 1, 0), new Color(1, 1, 1));

        public static readonly NoteColor OtherNoteColor = new NoteColor(new Color(0, 0.8941f, 0.5216f),
            new Color(0.4471f, 1, 1), new Color(1, 1, 1));

        public static readonly NoteColor HoldOnColor = new NoteColor(new Color(1, 0.9411f, 0.847f),
            new Color(1, 1, 1), new Color(1, 1, 1));

        public static readonly NoteColor HoldOffColor = new NoteColor(new Color(0, 0, 0),
            new Color(0.439f, 0.6117f, 0.627f), new Color(1, 1, 1));

        public static readonly NoteColor NullColor = new NoteColor(new Color(0.4f, 0.4f, 0.4f), new Color(1, 1, 1),
            new Color(1, 1, 1));

        public static readonly NoteColor FollowColor = new NoteColor(new Color(0, 1, 0), new Color(1, 1, 1),
            new Color(1, 1, 1));


        /// <summary>
        /// Maps a quantization to its palette. Any value outside the six listed cases also falls
        /// back to OtherNoteColor.
        /// </summary>
        public static NoteColor GetColorForQuantization(EQuantization quantization)
        {
            switch (quantization)
            {
                case EQuantization.HalfNote:
                    return HalfNoteColor;

                case EQuantization.QuarterNote:
                    return QuarterNoteColor;

                case EQuantization.EighthNote:
                    return EightNoteColor;

                case EQuantization.TwelfthNote:
                    return TwelfthNoteColor;

                case EQuantization.SixteenthNote:
                    return SixteethNoteColor;

                case EQuantization.OtherNote:
                    return OtherNoteColor;
            }

            return OtherNoteColor;
        }
    }

    [HideInInspector] public GameObject SkinPreview;
    public Texture2D SingleTapBackground;
    public Texture2D HoldTapBackground;
    public Texture2D MultiTapBackground;
    public Material SingleTapBackgroundMat;
    public Material HoldTapBackgroundMat;
    public Material MultiTapBackgroundMat;

    public Color MovingTrailColor;
    public Color FollowTrailColor;


    public GameObject MissFXPrefab;
    public GameObject TooSoonFXPrefab;
    public GameObject EarlyFXPrefab;
    public GameObject LateFXPrefab;

    public GameObject GoodHitFXPrefab;
    public GameObject PerfectHitFXPrefab;
    public GameObject PerfectFXPrefab;
    public GameObject PerfectPlusFXPrefab;

    public GameObject HitLocatorFXPrefab;
    public GameObject HitRightHandFXPrefab;
    public GameObject HitLeftHandFXPrefab;

    public GameObject Background;
    /// <summary>
    /// When left unassigned, Awake or Init fills this from Background. Tick rescales it every frame
    /// for the bounce.
    /// </summary>
    public Transform BackgroundTransfrom;

    public Tap TapPrefab;
    public PathNode PathNodePrefab;
    public PositionIndicator PositionIndicatorPrefab;
    public TypeIndicator TypeIndicatorObj;

    public Transform ScalableTransfrom;
    public Collider CollisionSphere;

    #region Cache

    private Color _col;

    /// <summary>
    /// Source mesh for PreCache. TickColorAndAlpha later hands it one of the two cached meshes each
    /// frame.
    /// </summary>
    public MeshFilter _meshFilter;

    // Pulsing Mesh
    private int _pulsingMeshVertCount;
    /// <summary>
    /// These per-vertex buffers hold one entry per vertex of the source mesh. TickColorAndAlpha
    /// overwrites every entry on each visible frame and pushes them into a cached mesh.
    /// </summary>
    private Color32[] _pulsingMeshColorCache;
    private Vector3[] _pulsingMeshNormalCache;
    private Vector4[] _pulsingMeshTagentCache;
    private Vector2[] _pulsingMeshUvCache;
    private Material _pulsingSharedMaterial;
    /// <summary>
    /// The two cached meshes alternate. _pulsingMeshCached is the one written next and
    /// _currentPulsingMeshCache is the other. After one is given to the filter they swap, so the
    /// next frame writes into the mesh that is not currently assigned.
    /// </summary>
    private Mesh _pulsingMeshCached1 = new Mesh();
    private Mesh _pulsingMeshCached2 = new Mesh();
    private Mesh _pulsingMeshCached;
    private Mesh _currentPulsingMeshCache;
    private Renderer _pulsingRenderer;

    #endregion

    #region Logic Timing

    /// <summary>
    /// Beat used only as the z position. For notes stacked on the same beat it can sit below Beat,
    /// while Beat keeps the event's value.
    /// </summary>
    private float _beat;
    private static float _PreviousBeat;
    private static int _sameBeatCount;
    /// <summary>
    /// Resumable sampling cursor of BuildPathNodes, in beats.
    /// </summary>
    private float _pathCursorBeat;
    /// <summary>
    /// float.MaxValue means no trail node has been spawned yet, so the first moving step spawns one
    /// at once. After that it holds the screen distance covered since the last trail node.
    /// </summary>
    private float _followTrailXOffset = float.MaxValue;
    /// <summary>
    /// Set when BuildPathNodes stops at its look-ahead limit in the middle of a segment.
    /// </summary>
    private bool _pathBuildPaused;

    #endregion

    #region Fading

    private Material _currentBackgrounMaterial;
    private EFadeState _fadeState = EFadeState.Hide;

    protected enum EFadeState
    {
        Hide,
        Show,
        FadeIn,
        FadeOut
    }

    #endregion

    #region Nested

    /// <summary>
    /// Taps in spawn order, with the primary tap at the head. Tick dequeues dead taps only from the
    /// front, so a dead tap behind a live one stays queued until the ones ahead of it die.
    /// </summary>
    private readonly Queue<Tap> _tapsInNote = new Queue<Tap>();
    private readonly List<PathNode> _pathNodes = new List<PathNode>();

    public enum EQuantization
    {
        HalfNote,
        QuarterNote,
        EighthNote,
        TwelfthNote,
        SixteenthNote,
        OtherNote,
    }

    #endregion

    #region Masterdata

    private NoteEvent _noteEvent;

    /// <summary>
    /// Returns 0 when no event is set, so the hold checks treat such a note as a non-hold.
    /// </summary>
    public float HoldDuration
    {
        get { return _noteEvent != null ? _noteEvent.Duration : 0.0f; }
    }

    /// <summary>
    /// Falls back to QuarterNote when no event is set.
    /// </summary>
    public EQuantization Quantization
    {
        get
        {
            EQuantization retVal;
            if (_noteEvent != null)
            {
                retVal = _noteEvent.SampleQuantization;
            }
            else
            {
                retVal = EQuantization.QuarterNote;
            }

            return retVal;
        }
    }

    private float _maxAlpha;

    /// <summary>
    /// The setter clamps, so a computed 1.3 is stored as 1 and -0.2 is stored as 0.
    /// </summary>
    public float FadeAlpha
    {
        get { return _maxAlpha; }
        set { _maxAlpha = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// Set by Tick once no taps remain. Only ResetNote clears it.
    /// </summary>
    public bool IsDead { get; private set; }


    #endregion

    public Transform CachedTransform { get; private set; }
    private NoteColor _cachedColor = new NoteColor();
    private Collider _noteCollisionSphere;
    private PositionIndicator _posIndicator;

    private bool _recortNeeded = true;
    private bool _editRecortNeeded = true;

    /// <summary>
    /// Scratch vector reused for positions and scales.
    /// </summary>
    private Vector3 _posBuffer = new Vector3();
    /// <summary>
    /// Screen-space scratch points. BuildPathNodes and CalculateTargetingForTime both overwrite
    /// them, so they hold nothing between calls; each use sets both fields right before reading
    /// them.
    /// </summary>
    private Vector2 _posOfLastPathNodeInside = new Vector2();
    private Vector2 _posOfLastPathNode = new Vector2();
    private readonly List<PathNode> _pathNodesToBeDeleted = new List<PathNode>();

    private Color _vertexBaseColor;
    private Color _bufferColor;
    private Vector3 _vertexHueColor;
    private Vector4 _vertexHotColor;

    private static string ColorPropertyName = "_Color";

    private int _keyframeCount;
    /// <summary>
    /// Index of the next keyframe that BuildPathNodes has to reach.
    /// </summary>
    private int _nextKeyframeIndex;
    /// <summary>
    /// Earliest beat at which the path is sampled. It equals Beat + Delay - RotateInBeats.
    /// </summary>
    private float _pathStartBeat;


    public NoteEvent EventData
    {
        get { return _noteEvent; }
    }

    public Playspace ParentPlayspace { get; private set; }
    public Tap.EType NoteType { get; private set; }
    public bool TappedOut { get; private set; }


    /// <summary>
    /// Fills cached references only when they are unset, so inspector assignments win. Because this
    /// already takes the shared material, Init's later material lookup runs only if Awake did not.
    /// </summary>
    public void Awake()
    {
        if (CachedTransform == null)
        {
            CachedTransform = gameObject.transform;
        }

        if (BackgroundTransfrom == null)
        {
            BackgroundTransfrom = Background.transform;
        }

        if (_currentBackgrounMaterial == null)
        {
            _currentBackgrounMaterial = Background.renderer.sharedMaterial;
        }

        if (_noteCollisionSphere == null)
        {
            _noteCollisionSphere = CollisionSphere;
        }
    }

    /// <summary>
    /// Sets up the double-buffered background mesh once, guarded by _pulsingRenderer.
    /// MeshFilter.mesh gives the filter its own mesh instance, and both cached meshes copy its
    /// vertices, triangles and uv.
    /// </summary>
    public void PreCache()
    {
        if (_pulsingRenderer == null)
        {
            _pulsingRenderer = Background.renderer;
            Mesh mesh = _meshFilter.mesh;
            _pulsingMeshCached = _pulsingMeshCached1;
            _currentPulsingMeshCache = _pulsingMeshCached2;

            // Each access to mesh.vertices returns a new array, so the count is read once here.
            _pulsingMeshVertCount = (int) mesh.vertices.LongLength;
            // A source array is reused only if its length matches the vertex count; otherwise an
            // empty one is allocated. For example, a 24-vertex mesh with no colours gets a new
            // Color32[24].
            _pulsingMeshColorCache = mesh.colors32 != null && mesh.colors32.LongLength == _pulsingMeshVertCount
                ? mesh.colors32
                : new Color32[_pulsingMeshVertCount];
            _pulsingMeshNormalCache = mesh.normals != null && mesh.normals.LongLength == _pulsingMeshVertCount
                ? mesh.normals
                : new Vector3[_pulsingMeshVertCount];
            _pulsingMeshTagentCache = mesh.tangents != null && mesh.tangents.LongLength == _pulsingMeshVertCount
                ? mesh.tangents
                : new Vector4[_pulsingMeshVertCount];
            _pulsingMeshUvCache = mesh.uv1 != null && mesh.uv1.LongLength == _pulsingMeshVertCount
                ? mesh.uv1
                : new Vector2[_pulsingMeshVertCount];

            _pulsingMeshCached1.vertices = mesh.vertices;
            _pulsingMeshCached2.vertices = mesh.vertices;
            _pulsingMeshCached1.triangles = mesh.triangles;
            _pulsingMeshCached2.triangles = mesh.triangles;
            _pulsingMeshCached1.uv = mesh.uv;
            _pulsingMeshCached2.uv = mesh.uv;
        }
    }

    /// <summary>
    /// Order matters here. _noteEvent must be set first because HoldDuration reads it, and Beat
    /// must be set before _pathStartBeat and the taps are computed. The transform's parent must
    /// carry a Playspace component.
    /// </summary>
    public void Init(NoteEvent e)
    {
        _noteEvent = e;

        if (CachedTransform == null)
        {
            CachedTransform = gameObject.transform;
        }

        if (BackgroundTransfrom == null)
        {
            BackgroundTransfrom = Background.transform;
        }

        if (_currentBackgrounMaterial == null)
        {
            _currentBackgrounMaterial = Background.renderer.material; // no .shared
        }
        ParentPlayspace = CachedTransform.parent.gameObject.GetComponent<Playspace>();

        // cache beat location
        _beat = e.Beat;

        // _PreviousBeat and _sameBeatCount are static, so this compares against whichever note was
        // initialised just before, on any instance. A note sharing that beat is pushed back in
        // depth only, since _beat feeds z and Beat keeps the event beat. Example: a third note on
        // beat 8 gets _sameBeatCount 2 and z 7.8.
        if (Mathf.Approximately(_PreviousBeat, _beat))
        {
            _sameBeatCount++;
            _beat -= 0.1f*_sameBeatCount;
        }
        else
        {
            _sameBeatCount = 0;
        }

        // Set position
        var pos = e.Position;
        // x and y go through the Playspace mapping. z is the possibly pushed-back _beat, so depth
        // tracks the beat.
        CachedTransform.position = new Vector3(ParentPlayspace.CalcXPos(pos.x), ParentPlayspace.CalcYPos(pos.y), _beat);

        Scale = e.Size*ParentPlayspace.NoteScale;
        ScalableTransfrom.localScale = new Vector3(Scale, Scale, 1.0f);
        // Stores the unadjusted beat, so a fourth note on the same beat still matches and gets
        // pushed back further.
        _PreviousBeat = e.Beat;
        Beat = e.Beat;

        // find note tap type
        NoteType = Tap.EType.Single; // default to setting as single tap

        // if it has MultiTaps, it's a multiTap
        if (e.MultiTapOffsets.Length > 0)
        {
            NoteType = Tap.EType.Multi;
        }


        // Out of those types, if it has holdLength then it might not be multiTap... it should be hold
        if (HoldDuration > 0)
        {
            NoteType = Tap.EType.Hold;
        }

        // The type is decided in steps, and later steps win. Multi is set by offsets, Hold by a
        // duration, and more than one keyframe turns it into a moving variant. For example, an
        // event with duration 2 and 3 keyframes becomes Follow; one with multi-tap offsets, no
        // duration and 2 keyframes becomes MultiMoving.
        _keyframeCount = _noteEvent.KeyframeArray.Length;

        if (_keyframeCount > 1)
        {
            NoteType = HoldDuration > 0 ? Tap.EType.Follow : (NoteType == Tap.EType.Multi ? Tap.EType.MultiMoving : Tap.EType.SingleMoving);
        }

        // Schedule evaluation stuff
        _nextKeyframeIndex = 0;
        _pathBuildPaused = false;
        // Same formula that CalculateBeatForEvent gives a keyframe with zero offset, so the path
        // starts at the first keyframe's beat.
        _pathStartBeat = Beat + _noteEvent.Delay - ParentPlayspace.RotateInBeats;
        _pathCursorBeat = _pathStartBeat;
        _followTrailXOffset = float.MaxValue;

        // first tap is at time of loading
        float primaryAlpha = 1.0f;
        // Primary tap at offset 0 with full alpha. SpawnTap enqueues it first, so it is the queue
        // head.
        Tap primaryTap = SpawnTap(e.Quantization, 0.0f, NoteType, primaryAlpha);

        // add multiTaps
        if (e.MultiTapOffsets.Length > 0)
        {
            // Each extra tap is fainter by an equal step. With 3 offsets the step is 0.25, so the
            // taps get alphas 1.0, 0.75, 0.5 and 0.25.
            float multiTapAlphaDecay = 1.0f/(e.MultiTapOffsets.Length + 1);
            foreach (NoteEvent.MultiTapOffset offset in e.MultiTapOffsets)
            {
                primaryAlpha -= multiTapAlphaDecay;
                Tap multi = SpawnTap(offset.Quantization, offset.BeatOffset, NoteType, primaryAlpha);
            }
        }


        Material background = null;
        // Roll shares the single-tap material. A type with no case leaves background null, and the
        // current material stays.
        switch (NoteType)
        {
            case Tap.EType.Single:
                background = SingleTapBackgroundMat;
                break;
            case Tap.EType.SingleMoving:
                background = SingleTapBackgroundMat;
                break;
            case Tap.EType.Multi:
                background = MultiTapBackgroundMat;
                break;
            case Tap.EType.MultiMoving:
                background = MultiTapBackgroundMat;
                break;
            case Tap.EType.Hold:
                background = HoldTapBackgroundMat;
                break;
            case Tap.EType.Follow:
                background = HoldTapBackgroundMat;
                break;
            case Tap.EType.Roll:
                background = SingleTapBackgroundMat;
                break;
        }
        if (background != null)
        {
            // Assigns the material only when it changes, to skip redundant renderer updates when a
            // pooled note is reused with the same type.
            if (_pulsingSharedMaterial != background)
            {
                _pulsingSharedMaterial = background;
                Renderer backgroundRenderer = Background.renderer;
                backgroundRenderer.material = background; 
            }
        }
        // Runs last so the indicator sees the final NoteType and the spawned taps.
        TypeIndicatorObj.Init(this);
    }

    public float Scale { get; private set; }

    /// <summary>
    /// Walks the keyframes in order. Each sampling step of the cursor toward a keyframe's beat can
    /// spawn a whole-beat node or a trail node. A node is then placed at the keyframe's own
    /// position before moving on. endingTime is the current beat from Tick.
    /// </summary>
    private void BuildPathNodes(float endingTime)
    {
        const float PathNodeGap = 0.25f;
        const float MaxDistInPathNodes = 0.125f;

        float halfLifetime = endingTime + 4;
        // This is resumable: _nextKeyframeIndex, _pathCursorBeat and _pathBuildPaused persist
        // between Ticks. The cursor moves in MaxDistInPathNodes steps (8 per beat) and stops once
        // it passes endingTime + 4, so nodes are built at most 4 beats ahead.
        while (_nextKeyframeIndex < _keyframeCount)
        {
            float targetingTarget = CalculateBeatForEvent(_noteEvent.KeyframeArray[_nextKeyframeIndex]);

            // After a paused build resumes, a cursor sitting exactly on the keyframe beat is
            // advanced by one step.
            if (_pathBuildPaused)
            {
                if (Mathf.Approximately(targetingTarget, _pathCursorBeat))
                {
                    _pathCursorBeat += MaxDistInPathNodes;
                }
            }

            _pathBuildPaused = false;

            // make path nodes between targeting target
            while (targetingTarget > _pathCursorBeat)
            {
                if (_pathCursorBeat > halfLifetime)
                {
                    _pathBuildPaused = true;
                    return;
                }

                Vector2 nextPos;
                Vector2 prevPos;
                float prevSize;
                float prevDistance;
                float lenghtAltered;
                // The earlier sample is one step back, clamped to _pathStartBeat so the first step
                // never samples before the path start.
                CalculateTargetingForTime(Mathf.Max(_pathStartBeat, _pathCursorBeat - MaxDistInPathNodes), out prevPos, out prevSize, out prevDistance);
                CalculateTargetingForTime(_pathCursorBeat, out nextPos, out lenghtAltered, out lenghtAltered);

                // Only cursor values a whole number of beats away from Beat qualify. For example,
                // with Beat 8, cursor 10.0 gives (2.0)%1 = 0 and a full node, while 10.125 goes to
                // the trail branch. If _pathStartBeat is not a multiple of 0.125 beats from Beat,
                // no cursor value hits a whole beat.
                if (Mathf.Approximately((_pathCursorBeat - Beat)%1.0f, 0.0f))
                {
                    // add node on every full beat
                    SpawnPathNode(_pathCursorBeat, nextPos, prevPos, NoteType == Tap.EType.Follow? PathNode.Type.Follow: PathNode.Type.Moving);
                }
                else
                {
                    _posOfLastPathNodeInside.Set(ParentPlayspace.CalcXPos(nextPos.x), ParentPlayspace.CalcYPos(nextPos.y));
                    _posOfLastPathNode.Set(ParentPlayspace.CalcXPos(prevPos.x), ParentPlayspace.CalcYPos(prevPos.y));
                    float dist = (_posOfLastPathNodeInside- _posOfLastPathNode).magnitude;
                    // Once a trail node exists, adds this step's screen distance.
                    if (_followTrailXOffset != float.MaxValue)
                    {
                        _followTrailXOffset += dist;
                    }
                    // Stationary steps (dist of 0.001 or less) spawn nothing. For example, at 0.1
                    // units per step after a trail node, the offset goes 0.1, 0.2, 0.3; at 0.3 it
                    // passes 0.25, so a node spawns and the offset resets to 0.
                    if (dist > 0.001f  && (_followTrailXOffset == float.MaxValue || _followTrailXOffset > PathNodeGap))
                    {
                        _followTrailXOffset = 0.0f;
                        var beat = _pathCursorBeat;
                        var nexPos = nextPos;
                        var nexPos2 = prevPos;
                        SpawnPathNode(beat, nexPos, nexPos2,
                            NoteType == Tap.EType.Follow ? PathNode.Type.FollowPath : PathNode.Type.MovingPath);
                    }
                }

                _pathCursorBeat += MaxDistInPathNodes;
            }

            // add last node before changing direction directions
            SpawnPathNode(targetingTarget, _noteEvent.KeyframeArray[_nextKeyframeIndex].Position, _noteEvent.KeyframeArray[_nextKeyframeIndex].Position,
                NoteType == Tap.EType.Follow ? PathNode.Type.Follow : PathNode.Type.Moving);

            // Steps past the keyframe so the next segment does not sample its beat again.
            _pathCursorBeat += MaxDistInPathNodes;
            ++_nextKeyframeIndex;
        }
    }

    /// <summary>
    /// Clears timing and fade, disables hits and returns every tap to the pool. Path nodes are
    /// returned in ResetNote.
    /// </summary>
    public void Reset()
    {
        Beat = 0.0f;
        FadeAlpha = 0.0f;

        _fadeState = EFadeState.Hide;

        Limit = false;
        _noteCollisionSphere.enabled = false;

        while (_tapsInNote.Count > 0)
        {
            var tap = _tapsInNote.Dequeue();
            tap.gameObject.SetActive(false);
            PlaybackSequencer.Instance.ReturnTapToPool(tap);
        }

        _keyframeCount = 0;
        _pathStartBeat = 0.0f;
    }

    public void ResetNote()
    {
        Reset();
        // With the fade state now Hide, this disables the background renderer. It relies on
        // PreCache having set _pulsingRenderer.
        TickColorAndAlpha(0.0f, 180.0f);
        IsDead = false;
        TappedOut = false;
        _recortNeeded = true;
        _editRecortNeeded = true;
        _tapsInNote.Clear();
        foreach (var node in _pathNodes)
        {
            node.gameObject.SetActive(false);
            PlaybackSequencer.Instance.ReturnPathNodeToPool(node);
        }
        _pathNodes.Clear();
        _fadeState = EFadeState.Hide;
        _beat = 0.0f;
    }

    public float Beat { get; private set; }

    public bool Visible { get; private set; }
    /// <summary>
    /// While true, TickColorAndAlpha keeps the note fully transparent. Tick clears it once the beat
    /// is within NoteMinShowBeats of Beat.
    /// </summary>
    public bool Limit;


    #region TimingLogic

    // Track Main Loop

    #region MainLoop

    public void Tick(float currentBeat, float bps)
    {
        // Paths are built first, with the current beat as the look-ahead base. Dead taps are
        // dequeued only at the end, after colour and alpha have already read the queue for this
        // frame.
        BuildPathNodes(currentBeat);
        if (Limit)
        {
            if (currentBeat >= Beat - ParentPlayspace.NoteMinShowBeats)
            {
                Limit = false;
            }
        }

        // Example with Beat 16, RotateInBeats 4 and hold duration 2: before beat 12 the state is
        // FadeIn; from 12 to 16 it is Show and hits are enabled; from 16 to 18 it stays Show;
        // afterwards it is FadeOut while one tap remains, and Hide with IsDead once none remain.
        // With more than one tap left after Beat, no branch matches and the previous state is
        // kept.
        var appearanceDelta = Beat - ParentPlayspace.RotateInBeats;
        var revealDelta = Beat;
        // Example with BouncePeriod 2 and NoteBackgroundBouncyness 0.1: at beat 0.25 this is 1 +
        // sin(0.5π)·0.1 = 1.1.
        float musicIsPlaying = 1.0f + Mathf.Sin(ParentPlayspace.BouncePeriod * currentBeat * Mathf.PI)*ParentPlayspace.NoteBackgroundBouncyness;
        _posBuffer.Set(musicIsPlaying, musicIsPlaying, musicIsPlaying);
        BackgroundTransfrom.localScale = _posBuffer;

        // path nodes spawn in some time before the tap appears (as we're moving towards the camera)
        if (currentBeat < appearanceDelta)
        {
            _fadeState = EFadeState.FadeIn;
        }
        else if (currentBeat >= appearanceDelta && currentBeat < Beat)
        {
            _fadeState = EFadeState.Show;
            _noteCollisionSphere.enabled = true;
        }
        else if (currentBeat >= Beat && _noteEvent.Duration > 0.0f && currentBeat < Beat + _noteEvent.Duration)
        {
            _fadeState = EFadeState.Show;
        }
        else if (_noteEvent.Duration > 0.0f && currentBeat >= Beat + _noteEvent.Duration &&
                 _tapsInNote.Count == 1)
        {
            _fadeState = EFadeState.FadeOut;
        }
        else if (currentBeat >= revealDelta && _tapsInNote.Count == 1)
        {
            _fadeState = EFadeState.FadeOut;
        }
        else if (_tapsInNote.Count == 0)
        {
            _fadeState = EFadeState.Hide;
            _noteCollisionSphere.enabled = false;
            IsDead = true;
        }
        else if (_tapsInNote.Count == 1 && _tapsInNote.Peek().IsComplete)
        {
            _noteCollisionSphere.enabled = false;
        }

        foreach (var tap in _tapsInNote)
        {
            tap.Tick(currentBeat, bps);
        }

        if (_posIndicator != null)
        {
            _posIndicator.Tick(currentBeat, bps);
            if (_posIndicator.IsDead)
            {
                _posIndicator.gameObject.SetActive(false);
            }
        }

        // Dead nodes are gathered first and removed afterwards, so _pathNodes is never changed
        // while it is iterated.
        _pathNodesToBeDeleted.Clear();
        int l = _pathNodes.Count;
        for (int i = 0; i < l; i++)
        {
            var node = _pathNodes[i];
            node.Tick(currentBeat, bps);
            if (node.IsDead)
            {
                _pathNodesToBeDeleted.Add(node);
            }
        }

        l = _pathNodesToBeDeleted.Count;
        for (int i = 0; i < l; i++)
        {
            var node = _pathNodesToBeDeleted[i];
            node.gameObject.SetActive(false);
            var ok = _pathNodes.Remove(node);
            PlaybackSequencer.Instance.ReturnPathNodeToPool(node);
        }

        // Runs after the fade state is set, so TickColorAndAlpha uses this frame's state.
        UpdateTapCenter(currentBeat, bps);
        TickColorAndAlpha(currentBeat, bps);

        while (_tapsInNote.Count > 0 && _tapsInNote.Peek().IsDead)
        {
            var tap = _tapsInNote.Dequeue();
            PlaybackSequencer.Instance.ReturnTapToPool(tap);
        }

        // Stays true until ResetNote.
        if (_tapsInNote.Count == 0)
        {
            TappedOut = true;
        }
    }

    #endregion

    #region MainLoopParts

    // Beat Helpers

    private float CalculateBeatForEvent(NoteKeyframe e)
    {
        // A keyframe's beat is BeatOffset + Beat - RotateInBeats + Delay. For example, Beat 16,
        // RotateInBeats 4, Delay 1 and offset 2 give 15. A keyframe with no offset at the event's
        // own position gets the same value with the offset left out.
        if (e.BeatOffset <= float.Epsilon && (e.Position - _noteEvent.Position).SqrMagnitude() <= float.Epsilon)
        {
            return Beat + _noteEvent.Delay - ParentPlayspace.RotateInBeats;
        }

        return e.BeatOffset + (Beat - ParentPlayspace.RotateInBeats + _noteEvent.Delay);
    }

    /// <summary>
    /// Calculates the position, scale and travelled distance of this note at the given beat
    /// </summary>
    /// <param name="beat"></param>
    /// <param name="position"></param>
    /// <param name="scale"></param>
    /// <param name="distanceTraveled"></param>
    private void CalculateTargetingForTime(float beat, out Vector2 position, out float scale, out float distanceTraveled)
    {
        // Goes through the keyframes in order and adds up the screen distance between each pair
        // already reached. It stops at the first keyframe not yet reached and interpolates toward
        // it. Both the Bezier and the Linear branch do a straight lerp of position and scale here.
        // Calling this overwrites the two scratch points.
        var events = _noteEvent.Keyframes;
        var eventCount = events.Count;
        if (eventCount <= 0)
        {
            position = _noteEvent.Position;
            scale = _noteEvent.Size;
            distanceTraveled = 0;
            return;
        }

        float dist = 0;
        NoteKeyframe previous = events[0];
        NoteKeyframe next = null;
        if (previous == null)
        {
            // this shouldn't happen
            position = _noteEvent.Position;
            scale = _noteEvent.Size;
            distanceTraveled = 0.0f;
            return;
        }
        for (int i = 0; i < eventCount; i++)
        {
            NoteKeyframe keyframe = events[i];
            float tao = CalculateBeatForEvent(keyframe);


            // On the first pass previous is the keyframe itself, so it adds zero distance.
            if (tao <= beat)
            {
                _posOfLastPathNodeInside.Set(ParentPlayspace.CalcXPos(keyframe.Position.x), ParentPlayspace.CalcYPos(keyframe.Position.y));
                _posOfLastPathNode.Set(ParentPlayspace.CalcXPos(previous.Position.x), ParentPlayspace.CalcYPos(previous.Position.y));
                dist += (_posOfLastPathNodeInside - _posOfLastPathNode).magnitude;
                previous = keyframe;
            }
            else if (keyframe != previous)
            {
                next = keyframe;
                break;
            }
        }

        if (next != null)
        {
            // interpolate between these two
            float taoA = CalculateBeatForEvent(previous);
            float taoB = CalculateBeatForEvent(next);
            if (beat < taoA)
            {
                position = _noteEvent.Position;
                scale = _noteEvent.Size;
                distanceTraveled = 0.0f;
                return;
            }

            // Example: keyframes at beats 12 and 14, sampled at 13, give a weight of 0.5.
            var weight = (beat - taoA)/(taoB - taoA);
            switch (_noteEvent.Interpolation)
            {
                case NoteEvent.InterpolationMethod.Bezier:
                    position = Vector2.Lerp(previous.Position, next.Position, weight);
                    scale = Mathf.Lerp(previous.Scale, next.Scale, weight);
                    _posOfLastPathNodeInside.Set(ParentPlayspace.CalcXPos(position.x), ParentPlayspace.CalcYPos(position.y));
                    _posOfLastPathNode.Set(ParentPlayspace.CalcXPos(previous.Position.x), ParentPlayspace.CalcYPos(previous.Position.y));
                    dist += (_posOfLastPathNodeInside - _posOfLastPathNode).magnitude;
                    break;
                case NoteEvent.InterpolationMethod.Linear:
                    position = Vector2.Lerp(previous.Position, next.Position, weight);
                    scale = Mathf.Lerp(previous.Scale, next.Scale, weight);
                    _posOfLastPathNodeInside.Set(ParentPlayspace.CalcXPos(position.x), ParentPlayspace.CalcYPos(position.y));
                    _posOfLastPathNode.Set(ParentPlayspace.CalcXPos(previous.Position.x), ParentPlayspace.CalcYPos(previous.Position.y));
                    dist += (_posOfLastPathNodeInside - _posOfLastPathNode).magnitude;
                    break;
                default:
                    // Any other interpolation snaps to the event's start position and adds no
                    // partial segment distance.
                    position = _noteEvent.Position;
                    scale = _noteEvent.Size;
                    break;
            }
        }
        else
        {
            // Past the last keyframe, the note holds that keyframe's position and scale, and the
            // distance covers the whole path.
            position = previous.Position;
            scale = previous.Scale;
        }

        distanceTraveled = dist;
    }

    private void UpdateTapCenter(float beat, float bps)
    {
        float antiAliasedPosX;
        float distanceTraveledNow;
        Vector2 antiAliasedInput;
        // The second out value carries the sampled scale, which becomes Scale below.
        CalculateTargetingForTime(beat, out antiAliasedInput, out antiAliasedPosX, out distanceTraveledNow);
        float antiAliasedInputX;

        float distanceTraveledHere;
        Vector2 antiAliasedOutput;
        CalculateTargetingForTime(beat + ParentPlayspace.PathDisplayLeadBeats, out antiAliasedOutput, out antiAliasedInputX, out distanceTraveledHere);
        float pathScaleDist = Mathf.Max(distanceTraveledHere - distanceTraveledNow, 0.0f);
        Scale = antiAliasedPosX*ParentPlayspace.NoteScale;

        // Only moving notes get path nodes, so static notes keep the position and scale Init gave
        // them.
        if (_pathNodes.Count > 0)
        {
            _posBuffer.Set(ParentPlayspace.CalcXPos(antiAliasedInput.x), ParentPlayspace.CalcYPos(antiAliasedInput.y), _beat);
            CachedTransform.localPosition = _posBuffer;
            _posBuffer.Set(Scale, Scale, 1.0f);
            ScalableTransfrom.localScale = _posBuffer;
        }
    }

    /// <summary>
    /// Starts the tap.
    /// </summary>
    protected Tap SpawnTap(EQuantization? quantization, float beatOffset, Tap.EType type, float alpha = 0.0f)
    {
        // Pool taps are enqueued, so the queue order matches the spawn order.
        Tap tap = PlaybackSequencer.Instance.GetTapFromPool();
        tap.Init(this, quantization, beatOffset, type, alpha);
        _tapsInNote.Enqueue(tap);
        return tap;
    }

    #endregion

    #region ColorAndAlphaCalculations

    public void TickColorAndAlpha(float currentBeat, float bps)
    {
        // Starts from the null palette, which an empty queue keeps.
        _cachedColor.Set(Colors.NullColor);
        bool firstFinger = true;

        // Takes the colour of the first tap whose HitBeat has not passed yet. If all have passed,
        // it ends on the last tap that was checked.
        foreach (var tap in _tapsInNote)
        {
            if (!firstFinger)
            {
                break;
            }
            
            _cachedColor.Set(tap.DisplayColor);

            // switch fingers
            firstFinger = currentBeat > tap.HitBeat;
        }

        if (!Limit)
        {
            var previousAlpha = FadeAlpha;
            switch (_fadeState)
            {
                case EFadeState.FadeIn:
                    // Example with Beat 16, kcg 8 and FadeInBeats 4: the fade runs from beat 8 to
                    // beat 12, so at beat 10 the alpha is 0.5. Mathf.Lerp clamps outside that
                    // span.
                    var fadeStateBeginning = Beat - ParentPlayspace.kcg;
                    var fadeStateEnd = Beat  - (ParentPlayspace.FadeInBeats);
                    var fadeStateDelta = (currentBeat - fadeStateBeginning)/(fadeStateEnd - fadeStateBeginning);
                    FadeAlpha = Mathf.Lerp(0.0f, 1.0f, fadeStateDelta);
                    break;
                case EFadeState.Show:
                    FadeAlpha = 1.0f;
                    break;
                case EFadeState.FadeOut:
                    // limited or last hold tap with limit
                    if (_tapsInNote.Count == 1)
                    {
                        var lastTap = _tapsInNote.Peek();
                        if (lastTap.FadeState == Tap.EFadeState.FadeOut)
                        {
                            FadeAlpha = lastTap.Alpha;
                        }
                    }
                    else
                    {
                        // Fades over one beat after Beat. At Beat + 0.25 the alpha is 0.75.
                        var fStateDelBeginning = Beat;
                        var fStateDelEnd = Beat + 1;
                        var fStateDelDelta = (currentBeat - fStateDelBeginning)/(fStateDelEnd - fStateDelBeginning);
                        FadeAlpha = Mathf.Lerp(1.0f, 0.0f, fStateDelDelta);
                    }

                    break;
                default:
                    FadeAlpha = 0.0f;
                    break;
            }

            // Shortcircuit fadeouts should move faster than slow entrances
            if (FadeAlpha > previousAlpha)
            {
                FadeAlpha = Mathf.Min(FadeAlpha, previousAlpha + Time.deltaTime*ParentPlayspace.MinFadeInRate);
            }
        }
        else
        {
            FadeAlpha = 0.0f;
        }

        if (_fadeState != EFadeState.Hide)
        {
            if (!_pulsingRenderer.enabled)
            {
                _pulsingRenderer.enabled = true;
            }

            // The vertex colours carry the base colour with the fade alpha. The normals and
            // tangents carry the hue and hot colours rather than geometry, and uv1 is zeroed.
            if (!Mathf.Approximately(FadeAlpha, 0))
            {
                _vertexBaseColor = new Color(_cachedColor.BaseColor.r, _cachedColor.BaseColor.g, _cachedColor.BaseColor.b, FadeAlpha);
                _vertexHueColor.Set(_cachedColor.HueColor.r, _cachedColor.HueColor.g, _cachedColor.HueColor.b);
                _vertexHotColor.Set(_cachedColor.HotColor.r, _cachedColor.HotColor.g, _cachedColor.HotColor.b, 0.0f);

                for (int i = 0; i < _pulsingMeshVertCount; i++)
                {
                    _pulsingMeshColorCache[i] = _vertexBaseColor;
                    _pulsingMeshUvCache[i] = Vector2.zero;
                    _pulsingMeshNormalCache[i] = _vertexHueColor;
                    _pulsingMeshTagentCache[i] = _vertexHotColor;
                }

                _pulsingMeshCached.colors32 = _pulsingMeshColorCache;
                _pulsingMeshCached.uv1 = _pulsingMeshUvCache;
                _pulsingMeshCached.normals = _pulsingMeshNormalCache;
                _pulsingMeshCached.tangents = _pulsingMeshTagentCache;
                // Assigns the freshly written mesh and then swaps, so the next write goes to the
                // other buffer.
                _meshFilter.sharedMesh = _pulsingMeshCached;
                var newCache = _pulsingMeshCached;
                _pulsingMeshCached = _currentPulsingMeshCache;
                _currentPulsingMeshCache = newCache;
            }
        }
        else
        {
            _pulsingRenderer.enabled = false;
        }

        // The renderer is also switched off whenever the alpha is effectively zero, even if the
        // state is not Hide.
        if (Mathf.Approximately(FadeAlpha, 0))
        {
            _pulsingRenderer.enabled = false;
        }

        _bufferColor.r = _col.r;
        _bufferColor.g = _col.g;
        _bufferColor.b = _col.b;
        _bufferColor.a = FadeAlpha;
    }


    #endregion

    #endregion

    #region BackgroundCircle

    /// <summary>
    /// Shows the position indicator of this note.
    /// </summary>
    public PositionIndicator SpawnPositionIndicator()
    {
        // An existing indicator is reactivated and reset. Otherwise one is taken from the pool,
        // and it is re-initialised with Beat either way.
        if (_posIndicator == null)
        {
            var newIndicator = PlaybackSequencer.Instance.GetPositionIndicatorFromPool();
            if (newIndicator != null)
            {
                _posIndicator = newIndicator;
            }
        }
        else
        {
            _posIndicator.gameObject.SetActive(true);
            _posIndicator.Reset();
        }

        _posIndicator.Init(this, Beat);

        return _posIndicator;
    }

    #endregion

    #region Touch

    /// <summary>
    /// Acts only on recognised gestures that report a raycast hit on their target.
    /// </summary>
    public void HandleTap(object sender, TouchScript.Events.GestureStateChangeEventArgs e)
    {
        RaycastHit hit;
        if (e.State == TouchScript.Gestures.Gesture.GestureState.Recognized && ((TouchScript.Gestures.Gesture)sender).GetTargetHitResult(out hit))
        {
            Pressed(hit);
        }
    }

    /// <summary>
    /// Presses the first unfinished tap of this note at the hit point.
    /// </summary>
    public void Pressed(RaycastHit hit)
    {
        // Only the first incomplete tap in queue order receives the touch. The offset is in
        // Playspace-local coordinates, measured from the note's local position.
        foreach (var tap in _tapsInNote)
        {
            if (!tap.IsComplete)
            {
                Vector3 offset = ParentPlayspace.transform.InverseTransformPoint(hit.point) - CachedTransform.localPosition;
                tap.OnTouchPressed(new Vector2(offset.x, offset.y));
                return;
            }
        }
    }

    #endregion

    #region TraceNodes

    protected PathNode SpawnPathNode(float beat, Vector2 nextPos, Vector2 currPos, PathNode.Type type)
    {
        // The pool can return null, in which case nothing is tracked and null is returned.
        PathNode pathNode = PlaybackSequencer.Instance.GetPathNodeFromPool();
        if (pathNode != null)
        {
            pathNode.Init(this, beat, nextPos, currPos, type);
            _pathNodes.Add(pathNode);
        }

        return pathNode;
    }

    #endregion
    
    /// <summary>
    /// Tests grids from the coarsest to the finest and returns the first that divides the beat. For
    /// example, 4 gives HalfNote, 3 QuarterNote, 1.5 EighthNote and 1.25 SixteenthNote. C# % keeps
    /// the sign of the dividend, so any negative beat fails the first &gt; Epsilon test and returns
    /// HalfNote.
    /// </summary>
    public static EQuantization AutoPickQuantization(float beat)
    {
        var offset = beat % 2;
        if (offset > float.Epsilon)
        {
            offset = beat % 1;
            if (offset > float.Epsilon)
            {
                offset = beat % 0.5f;
                if (offset > float.Epsilon)
                {
                    offset = beat % 0.25f;
                    if (offset > float.Epsilon)
                    {
                        offset = beat%0.3333333374f;
                        // The remainder counts as on-grid when it is within about 0.0001 of zero
                        // or of the divisor, to absorb float rounding.
                        if ((offset <= 0.333433333f && offset >= 0.333233336f) || (offset >= -0.0001f && offset  <= 0.0001f))
                        {
                            return EQuantization.TwelfthNote;
                        }
                        return EQuantization.OtherNote;
                    }

                    return EQuantization.SixteenthNote;
                }

                return EQuantization.EighthNote;
            }

            return EQuantization.QuarterNote;
        }

        return EQuantization.HalfNote;
    }

    /// <summary>
    /// Each of these three helpers returns whether the tap is still incomplete.
    /// </summary>
    private static bool isHoldTapMovingOrSingle(Tap tap)
    {
        return !tap.IsComplete;
    }


    private static bool isHoldTapMovingOrMultiTap(Tap tap)
    {
        return !tap.IsComplete;
    }

    private static bool isMultiTapOrSingle(Tap tap)
    {
        return !tap.IsComplete;
    }
}
