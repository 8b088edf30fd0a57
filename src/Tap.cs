/*
 * Drives one note's visual and its judgement for a parent Note. Init binds it to the parent,
 * caches its hit beat, picks a background material by type and resolves a quantization colour.
 * Each frame the parent calls Tick. Tick turns real touches (OnTouchPressed/Changed/Released) or
 * autoplay into tap judgement and hold-tick scoring, moves the fade and rotation state machines,
 * and writes colour, alpha and rotation into the vertex attributes of a double-buffered mesh.
 * PreCache must run before the first Tick, and Update only drains the grace and hold timers.
 * Particle effects are shared by every instance through static emitters made on first use.
 */
using UnityEngine;

// Tap class supporting various types of tap notes.
public class Tap : MonoBehaviour
{
    public Texture2D SingleTap;         // Must be the same for all Tap instances
    public Texture2D HoldTap;           // Must be the same for all Taps
    public Texture2D MultiTap;          // Must be the same for all Taps

    /// <summary>
    /// Init picks one of these by Type and assigns it as the renderer's material. Single,
    /// SingleMoving and Roll take the single material, Multi and MultiMoving the multi one, and
    /// Hold and Follow the hold one.
    /// </summary>
    public Material SingleTapBackgroundMat; // Different for different instances of tap prefab
    public Material HoldTapBackgroundMat;   // Different for different instances of tap prefab
    public Material MultiTapBackgroundMat;  // Different for different instances of tap prefab

    /// <summary>
    /// PreCache reads this filter's mesh for its vertex count and geometry.
    /// TickMaterialColorsAndRings later replaces its sharedMesh each frame with one of the two
    /// buffered copies.
    /// </summary>
    public MeshFilter _meshFilter;      // Cached MeshFilter used to do our wonderful nefarious things
    private int VertCount = 0;                      // Cached number of verts on the Mesh
    /// <summary>
    /// These four arrays have VertCount entries each. TickMaterialColorsAndRings fills every entry
    /// with the same value each frame. Colors hold the display colour and alpha, secondary UVs hold
    /// the rotation in x, normals hold the hue colour and tangents hold the hot colour.
    /// </summary>
    private Color32[] FrameContextColors = null;    // Each frame colors need to pass through here.
    private Vector3[] FrameContextNormals = null;   // Each frame normals need to pass through here. Only way to send data to the vertex shader
    private Vector4[] FrameContextTangents = null;  // Each frame tangents need to pass through here. Only way to send data to the vertex shader
    private Vector2[] FrameContextSecondaryUVs = null;  // Each frame Secondary UVs need to pass through here. Only way to send data to the vertex shader
    private Material MatAtPrep = null;              // Used to see if the Material of the model has changed enabling us to preemptively apply the rings if need be

    private bool EffectInstantiated = false;        // Controls if we've instantiated our self pressed effect each time the Note is resolved
    private GameObject SelfPressEffectInstance = null;  // The effect prefab that we instantiate.
    private Tap.ERotationState _RotationState = Tap.ERotationState.Stopped;
    private Tap.EFadeState _FadeState = Tap.EFadeState.Hide;
	private NoteColor QuantizationColor;
	/// <summary>
	/// Counts beats into the hold that have already been scored. Starting at 0.25 means the first
	/// quarter-beat hold tick scores when the hold is 0.5 beats old, not 0.25.
	/// </summary>
	private float LastHeldBeat = 0.25f;
	/// <summary>
	/// Cursor for the finer combo ticks spaced by SubBeatInterval. It starts at 0.25 like
	/// LastHeldBeat, so with 1/16-beat spacing the first combo tick lands at 0.3125 beats into the
	/// hold.
	/// </summary>
	private float LastHoldTickBeat = 0.25f;
    private bool HiScoreInputChangeEnabled = false; // Set once a real touch presses this tap, enables input response time compensation
    private float CenterVisualTransparency = 0.0f;  // Controls transparency of the note on screen.
    private Material BackgroundMat = null;
    private bool Awake_Once = true;                 // True until the first tick after being sent from the pool
    private bool AutoPlayTapped = false;
    /// <summary>
    /// HandleTapInput refills this to HoldGraceWindowTime on every tick while IsHolding is true,
    /// and Update drains it by real time. A hold tick therefore counts as hit when a touch was held
    /// within the last HoldGraceWindowTime seconds.
    /// </summary>
    private float GracePeriodTimeRemaining = 0.0f; // Time remaining with the hold finger on. Must be above 0 to get hold tick points
    /// <summary>
    /// Angle and beat captured when the tap enters RotateBackwards. TickRotation lerps from this
    /// angle toward -2π, starting at this beat.
    /// </summary>
    private float RotateHistory = 0;
    private float RotationCompleteBeat = 0;
    private bool AutoPlayOffsetPicked = false;
    /// <summary>
    /// Offset in seconds, picked once per note, that shifts the autoplay tap and the tutorial press
    /// effect around the hit beat.
    /// </summary>
    private float AutoPlayTimeOffset = 0;

    /// <summary>
    /// Setting IsHolding to true stores this many seconds. Because Update drains it, IsHolding
    /// stays true only while touch events or autoplay keep refreshing it.
    /// </summary>
    private const float HoldFXDuration = 0.01f; // How long a touch counts as held after the last touch event
    private double HoldFXTimeRemaining = 0.0;
	private float FakeTouchTimer = 0.0f;
	/// <summary>
	/// Beats between combo ticks during a hold, set by Init from the parent's quantization.
	/// </summary>
	private float SubBeatInterval = 0;
	/// <summary>
	/// Two editable mesh copies. CachedHoldMesh and TempHoldMesh point at them and are swapped
	/// after each write, so each frame writes into the mesh that was not handed to the filter on
	/// the frame before.
	/// </summary>
	private Mesh CachedMesh = new Mesh();
	private Mesh TempMesh = new Mesh();
	private Mesh CachedHoldMesh = null;
	private Mesh TempHoldMesh = null;
	private Renderer CachedRenderer = null;
    private Vector3 TempScale = new Vector3(0.0f, 0.0f, 0.0f);
    /// <summary>
    /// Static, so shared by all taps. It holds the last tutorial press effect made. While it is
    /// null, HandleEffectSelfPress forces TutorialFingerLR to true.
    /// </summary>
    private static GameObject OneCache = null;
    private Vector2 TempVec2 = new Vector2(0.0f, 0.0f);
    private Color TempColor = Color.black;
    private Vector3 TempVec3 = new Vector3(0.0f, 0.0f, 0.0f);
    private Vector4 TempVec4 = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
    private Color TempHeldColor = Color.black;
	/// <summary>
	/// Static emitters shared by all Tap instances. The Play*FX methods create each one lazily from
	/// the current parent's prefab under the playspace, then move it to the requested position
	/// before each Emit.
	/// </summary>
	private static ParticleEmitter MissFXEmitter = null;
	private static ParticleEmitter PerfectFXEmitter = null;
	private static ParticleEmitter PerfectHitFXEmitter = null;
	private static ParticleEmitter PerfectPlusFXEmitter = null;
	private static ParticleEmitter LocatorFXEmitter = null;
	private static ParticleEmitter LateFXEmitter = null;
	private static ParticleEmitter EarlyFXEmitter = null;
	private static ParticleEmitter GoodHitFXEmitter = null;
	private Playspace CachedPlayspace = null;

    /// <summary>
    /// Returns the beat cached by Init, so it reads 0 after Reset until the next Init.
    /// </summary>
    public float HitBeat
    {
        get { return(BeatCached); }
    }

    private NoteColor _DisplayColor = new NoteColor();
    public NoteColor DisplayColor
    {
        get { return(_DisplayColor); }
        // The setter hands the value to Set on the existing backing object and does not replace
        // the reference. TickFlashColor also edits that same object through SetBaseColor.
        set { _DisplayColor.Set(value); }
    }

    public float Alpha
    {
        get { return(CenterVisualTransparency); }
        // Clamped to 0..1, so a fade Lerp or a FadeAlpha cap can never push it out of range.
        set { CenterVisualTransparency = Mathf.Clamp01(value); }
    }

    private Note _Parent = null;
    public Note Parent
    {
        get { return(_Parent); }
        private set { _Parent = value; }
    }

    private float BeatCached = 0;
    /// <summary>
    /// Only computes the beat and does not store it; Init stores the result in BeatCached. For
    /// example, a parent at beat 32 with an offset of 0.5 gives 32.5. Without a parent the offset
    /// alone is used.
    /// </summary>
    public float CalcAndCacheBeat()
    {
        float Beat;
        if(Parent != null)
        {
            Beat = Parent.Beat + BeatOffset;
        }
        else
        {
            Beat = BeatOffset;
        }

        return(Beat);
    }

    private float _BeatOffset = 0;
    public float BeatOffset
    {
        get { return(_BeatOffset); }
        private set { _BeatOffset = value; }
    }
    
    // Returns true if the note has been hit, held or missed
    public bool IsComplete
    {
        // When there is no parent, or the parent has no hold duration, the tap is complete once it
        // is missed or judged. For a hold it is complete only once HoldJudged is set. HoldJudged
        // is set by Tick after the hold end beat, so a missed or judged tap on a hold keeps the
        // note alive until then.
        get { return(((Missed || TapJudged) && (Parent == null || !(Parent.HoldDuration > 0.0f))) || (Parent != null && Parent.HoldDuration > 0.0f && HoldJudged)); }
    }

    private bool _TapJudged = false;    // true when a Tap has been judged (missed on a Hold)
    public bool TapJudged
    {
        get { return(_TapJudged); }
        private set { _TapJudged = value; }
    }

    private bool _HoldJudged = false;    // true when a Hold has been judged (will always be set after a missed tap though!)
    public bool HoldJudged
    {
        get { return(_HoldJudged); }
        private set { _HoldJudged = value; }
    }

    private bool _IsDead = false;
    public bool IsDead
    {
        get { return(_IsDead); }
        private set { _IsDead = value; }
    }

    private bool _Missed = false;
    public bool Missed
    {
        get { return(_Missed); }
        private set { _Missed = value; }
    }

    private bool _ProcessTap = false;   // Set when any type of tap on playspace occurs
    public bool ProcessTap
    {
        get { return(_ProcessTap); }
        private set { _ProcessTap = value; }
    }

    private Vector2 _TapPosition;       // local-space position the tap occurred at
    public Vector2 TapPosition
    {
        get { return(_TapPosition); }
        private set { _TapPosition = value; }
    }

    public bool IsHolding
    {
        get { return(HoldFXTimeRemaining > 0.0); }
        // True stores HoldFXDuration seconds and false stores zero; the getter reports whether any
        // time remains.
        private set { HoldFXTimeRemaining = value ? HoldFXDuration : 0.0f; }
    }

    private Vector2 _HoldPosition;      // local-space current hold position
    public Vector2 HoldPosition
    {
        get { return(_HoldPosition); }
        private set { _HoldPosition = value; }
    }

    private bool _ProcessRelease = false;   // Set when Release on playspace occurs, cached so that render state can invoke
    public bool ProcessRelease
    {
        get { return(_ProcessRelease); }
        private set { _ProcessRelease = value; }
    }

    private Vector2 _ReleasePosition;       // local-space position the tap was released/hold ended at
    public Vector2 ReleasePosition
    {
        get { return(_ReleasePosition); }
        private set { _ReleasePosition = value; }
    }

    private Note.EQuantization? _Quantization = null; //quant for timing colour
    public Note.EQuantization? Quantization
    {
        get { return(_Quantization); }
        private set { _Quantization = value; }
    }

    public Tap.ERotationState RotationState
    {
        get { return(_RotationState); }
    }

    public Tap.EFadeState FadeState
    {
        get { return(_FadeState); }
    }

    private Tap.EType _Type = Tap.EType.Single;
    public Tap.EType Type
    {
        get { return(_Type); }
        private set { _Type = value; }
    }

    public enum EType
    {
        Single,
        SingleMoving,
        Multi,
        MultiMoving,
        Hold,
        Follow,
        Roll,
    }

    protected enum EVisualState
    {
        Normal,
        TapDown,
        TapUp,
        TapHeld,
        Flash,
        Judged,
        Miss,
    }

    public enum ERotationState
    {
        Stopped,
        RotateForward,
        RotateBackwards,
    }

    /// <summary>
    /// Tick chooses the state and TickTransparency turns it into Alpha.
    /// </summary>
    public enum EFadeState
    {
        Hide,
        Show,
        FadeIn,
        FadeOut,
    }

    public enum EJudgementRuling
    {
        None,
        Early,
        Hit,
        Held,
        Late,
        Miss,
    }

    private float _Rotation = 0;
    public float Rotation
    {
        get { return(_Rotation); }
        private set { _Rotation = value; }
    }

    private Transform _CachedTransfrom = null;
    public Transform CachedTransfrom
    {
        get { return(_CachedTransfrom); }
        private set { _CachedTransfrom = value; }
    }

    /// <summary>
    /// Must run before Tick. It caches the renderer, sizes the per-vertex arrays to the source mesh
    /// and copies geometry into the two editable meshes.
    /// </summary>
    public void PreCache()
    {
        CachedRenderer = (Renderer) base.gameObject.renderer;

        // Get our mesh and store vertex info
        var mesh = this._meshFilter.mesh;
        // The buffer references start on the two copies; their contents are filled just below.
        CachedHoldMesh = CachedMesh;
        TempHoldMesh = TempMesh;
        VertCount = (int)mesh.vertices.Length;
        
        // Reuses the mesh's existing arrays only when their length matches the vertex count;
        // otherwise it allocates zeroed arrays. For example, a 24-vertex mesh without tangents
        // gets new Vector4[24].
        FrameContextColors = (mesh.colors32!=null) && (mesh.colors32.Length == VertCount) ? mesh.colors32 : new Color32[VertCount];
        FrameContextNormals = (mesh.normals!=null) && (mesh.normals.Length == VertCount) ? mesh.normals : new Vector3[VertCount];
        FrameContextTangents = (mesh.tangents!=null) && (mesh.tangents.Length == VertCount) ? mesh.tangents : new Vector4[VertCount];
        FrameContextSecondaryUVs = (mesh.uv1!=null) && (mesh.uv1.Length == VertCount) ? mesh.uv1 : new Vector2[VertCount];

		// Cache our edittable mesh duplicates
		CachedMesh.vertices = mesh.vertices;
		TempMesh.vertices = mesh.vertices;
		CachedMesh.triangles = mesh.triangles;
		TempMesh.triangles = mesh.triangles;

		CachedMesh.uv = mesh.uv;
		TempMesh.uv = mesh.uv;
    }

    /// <summary>
    /// Binds a pooled tap to its note. Parent must be non-null because its playspace and transform
    /// are used at once. Reset runs first so state left from earlier use is cleared, and Reset also
    /// nulls CachedTransfrom, which is why it is fetched again below.
    /// </summary>
    public void Init( Note parent, Note.EQuantization? quantization, float beatOffset, Tap.EType type, float fDepthOffset = 0.0f )
    {
        Reset();

        if(CachedTransfrom == null)
        {
            CachedTransfrom = this.gameObject.transform;
        }

        // Reset nulls BackgroundMat, so it is read again from the shared material on each Init.
        if(BackgroundMat == null)
        {
            // Get the material only once. 
            BackgroundMat = (Material) this.gameObject.renderer.sharedMaterial;
        }

        Parent = parent;
        CachedPlayspace = Parent.ParentPlayspace;
        Quantization = quantization;
        BeatOffset = beatOffset;
        CachedTransfrom.parent = parent.ScalableTransfrom;
        // For example, an fDepthOffset of 0.01 puts the tap at local z of -0.06 under the parent's
        // scalable transform.
        CachedTransfrom.localPosition = new Vector3( 0.0f, 0.0f, -0.05f - fDepthOffset); // Depth offset of Taps is always adjusted by 0.05f
        CachedTransfrom.localScale = Vector3.one;

        Type = type;

        Material MatToUse = null;

        // A type with no case leaves MatToUse null, and then the renderer's material is left
        // untouched.
        switch (Type)
        {
            case EType.Single:
                {
                    MatToUse = SingleTapBackgroundMat;
                }
                break;

            case EType.SingleMoving:
                {
                    MatToUse = SingleTapBackgroundMat;
                }
                break;

            case EType.MultiMoving:
                {
                    MatToUse = MultiTapBackgroundMat;
                }
                break;

            case EType.Multi:
                {
                    MatToUse = MultiTapBackgroundMat;
                }
                break;

            case EType.Hold:
                {
                    MatToUse = HoldTapBackgroundMat;
                }
                break;

            case EType.Follow:
                {
                    MatToUse = HoldTapBackgroundMat;
                }
                break;

            case EType.Roll:
                {
                    MatToUse = SingleTapBackgroundMat;
                }
                break;
        }

        if(MatToUse != null)
        {
            // Reset at the start of Init nulls MatAtPrep, so this branch runs on each Init that
            // found a material. Assigning renderer.material gives this renderer its own material
            // instance.
            if (MatAtPrep != MatToUse)
            {
                MatAtPrep = MatToUse;

                // Precache the rings
                ((Renderer)base.renderer).material = MatToUse;
            }
        }

        // Quantizations not listed keep 4. SubBeatInterval becomes 1/subdivisionsPerBeat beats, for example
        // 1/12 for twelfth notes.
        uint subdivisionsPerBeat = 4;
        // Uses the parent's quantization, not the quantization argument, which only selects the
        // colour further down.
        switch(Parent.Quantization)
        {
            case Note.EQuantization.HalfNote:
                subdivisionsPerBeat = 2;
                break;

            case Note.EQuantization.QuarterNote:
                subdivisionsPerBeat = 4;
                break;

            case Note.EQuantization.EighthNote:
                subdivisionsPerBeat = 8;
                break;

            case Note.EQuantization.TwelfthNote:
                subdivisionsPerBeat = 12;
                break;

            case Note.EQuantization.SixteenthNote:
                subdivisionsPerBeat = 16;
                break;
        }

		// The hold cursors restart here and in Reset so a reused tap scores its hold from the
		// beginning.
		LastHeldBeat = 0.25f;
		LastHoldTickBeat = 0.25f;
		// For example, an eighth-note parent gives 1/8 = 0.125 beats between combo ticks.
		SubBeatInterval = 1.0f / subdivisionsPerBeat;

        // cache beat time
        BeatCached = CalcAndCacheBeat();

		Note.EQuantization quant;

		// An explicit quantization picks the colour directly. Otherwise one is chosen from the hit
		// beat plus the sequencer's offset, which needs BeatCached to be set first.
		if (Quantization.HasValue) {
			quant = (Note.EQuantization)Quantization;
		}
		else {
			quant = Note.AutoPickQuantization(HitBeat + PlaybackSequencer.Instance.GetBeatQuantizationOffset(HitBeat));
		}
		QuantizationColor = Note.Colors.GetColorForQuantization(quant);
    }

    /// <summary>
    /// Returns per-note state to defaults. It does not touch the meshes, the cached renderer, the
    /// static emitters or the tutorial press effect; ResetTap handles that effect.
    /// </summary>
    public void Reset()
    {
        BackgroundMat = null;
        MatAtPrep = null;

        BeatCached = 0;
        Parent = null;
        BeatOffset = 0;
        TapJudged = false;
        IsDead = false;
        Missed = false;
        ProcessTap = false;
        TapPosition = Vector2.zero;
        IsHolding = false;
        HoldPosition = Vector2.zero;
        ProcessRelease = false;
        ReleasePosition = Vector2.zero;
        EffectInstantiated = false;
        HoldJudged = false;
        Quantization = null;
        _RotationState = Tap.ERotationState.Stopped;
        _FadeState = Tap.EFadeState.Hide;
        Type = Tap.EType.Single;
        LastHeldBeat = 0.25f;
		LastHoldTickBeat = 0.25f;
        HiScoreInputChangeEnabled = false;
        CenterVisualTransparency = 0.0f;
        // -π is where the forward rotation Lerp in TickRotation starts.
        Rotation = -Mathf.PI;

		// After Reset, Init must run before Tick, since Tick writes through this transform.
		CachedTransfrom = null;
        Awake_Once = true;
        AutoPlayTapped = false;

        GracePeriodTimeRemaining = 0.0f;
        RotateHistory = 0;
        RotationCompleteBeat = 0;
        AutoPlayOffsetPicked = false;
        AutoPlayTimeOffset = 0;
        HoldFXTimeRemaining = 0.0;
        FakeTouchTimer = 0;
        SubBeatInterval = 0;
    }

    /// <summary>
    /// Used where the tap's own tutorial press effect must also go. That effect is a child object
    /// this tap made in HandleEffectSelfPress.
    /// </summary>
    public void ResetTap()
    {
        Reset();

        if(SelfPressEffectInstance != null)
        {
            GameObject.DestroyObject(SelfPressEffectInstance);
            SelfPressEffectInstance = null;
        }
    }

    /// <summary>
    /// Drains the two timers by real seconds and floors them at zero. All beat-based logic runs in
    /// Tick, which the parent calls.
    /// </summary>
    public void Update()
    {
        // Grace period timer ticking down
        GracePeriodTimeRemaining -= Time.deltaTime;
        if(GracePeriodTimeRemaining < 0)
        {
            GracePeriodTimeRemaining = 0;
        }

        // Hold timer ticking down
        HoldFXTimeRemaining -= Time.deltaTime;
        if(HoldFXTimeRemaining < 0.0)
        {
            HoldFXTimeRemaining = 0;
        }
    }

    /// <summary>
    /// Order matters. Input is handled first so a judgement made this tick already drives the fade
    /// and rotation states, miss detection and the visuals that follow.
    /// </summary>
    public void Tick(float currentBeat, float bps)
    {
        // ONLY TICK WHEN CALLED BY PARENT TAPS into MANAGER

        float RotateInBeat = HitBeat - Parent.ParentPlayspace.RotateInBeats;
        // The tap rotates in across RotateInBeats before the hit beat and out across
        // RotateOutBeats after it.
        float RotateOutBeat = HitBeat + Parent.ParentPlayspace.RotateOutBeats;

        // Handle Bouncing
        float BeatSin = 1.0f + (Mathf.Sin( Parent.ParentPlayspace.BouncePeriod * currentBeat * Mathf.PI) * Parent.ParentPlayspace.NoteTapBouncyness);
		TempScale.Set (BeatSin, BeatSin, BeatSin);
		CachedTransfrom.localScale = TempScale;
		
        // Handle input, autoplay and judgement
        HandleTapInput(currentBeat, bps);

        // Handle Show & Hide
        if(IsComplete)
        {
            // The first complete tick switches to FadeOut. Once the alpha from the previous tick's
            // TickTransparency reaches about zero while fading out, the tap hides and is marked
            // dead.
            if( FadeState == Tap.EFadeState.FadeOut && Alpha <= float.Epsilon )
            {
                _FadeState = Tap.EFadeState.Hide;
                IsDead = true;
            }
            else
            {
                _FadeState = Tap.EFadeState.FadeOut;
            }

            _RotationState = Tap.ERotationState.Stopped;
        }
        else if(currentBeat < RotateInBeat)
        {
            _FadeState = Tap.EFadeState.FadeIn;
            _RotationState = Tap.ERotationState.Stopped;
        }
        else if(currentBeat >= RotateInBeat && currentBeat < HitBeat && TapJudged == false) // not judged
        {
            _FadeState = Tap.EFadeState.Show;
            _RotationState = Tap.ERotationState.RotateForward;
        }
        else if((currentBeat >= HitBeat && Parent.HoldDuration > 0.0f || TapJudged) && currentBeat < (HitBeat + Parent.HoldDuration)) // held, during hold
        {
            _FadeState = Tap.EFadeState.Show;

            // If we weren't just semi-hit set a new rotation history
            if(_RotationState != Tap.ERotationState.RotateBackwards)
            {
				RotationCompleteBeat = currentBeat;
				RotateHistory = Rotation;
            }

            _RotationState = Tap.ERotationState.RotateBackwards;
        }
        else if(Parent.HoldDuration > 0.0f && currentBeat >= HitBeat + Parent.HoldDuration && currentBeat < (HitBeat + Parent.HoldDuration + Parent.ParentPlayspace.HoldFadeOutBeats)) // holds fading out after hold end beat
        {
            _FadeState = Tap.EFadeState.FadeOut;
            _RotationState = Tap.ERotationState.Stopped;
            HoldJudged = true;
        }
        else if(Parent.HoldDuration > 0.0f && currentBeat >= (HitBeat + Parent.HoldDuration + Parent.ParentPlayspace.HoldFadeOutBeats)) // death state for holds
        {
            _FadeState = Tap.EFadeState.Hide;
            _RotationState = Tap.ERotationState.Stopped;
            IsDead = true;
        }
        else if(currentBeat >= HitBeat && currentBeat < RotateOutBeat) // fading out not judged
        {
            _FadeState = Tap.EFadeState.FadeOut;
            _RotationState = Tap.ERotationState.RotateForward;
        }
        else if(currentBeat >= RotateOutBeat) // Death State for not held taps
        {
            _RotationState = Tap.ERotationState.Stopped;
            IsDead = true;
        }

        // Handle Mark As Missed 
        if(!IsComplete)
        {
			// Converts the beat distance to seconds. For example, 0.5 beats late at 2 bps is 0.25
			// s. A bps at or below epsilon gives infinity, which marks any unjudged tap missed at
			// once.
			float secondsPastBeat = bps > float.Epsilon ? (currentBeat - HitBeat) / bps : float.PositiveInfinity;

            if(!TapJudged)
            {
                // The Missed check keeps a single tap from scoring more than one miss.
                if(!Missed && secondsPastBeat > (Parent.ParentPlayspace.EarlyLateHitWindowTime * 0.5f) ) // We are behind
                {
                    // Handle note has been never hit while it should have
                    Missed = true;

                    // Score miss
                    Parent.ParentPlayspace.ScoreTapMissed();

                    // GFX FX
                    PlayMissFX(Parent.CachedTransform.position + Vector3.back);
                }
            }

            // On holds, Missed is set one beat after the parent beat plus offset, but only without
            // scoring. The hold stays incomplete until HoldJudged is set.
            if(Parent.HoldDuration > 0.0f)
            {
                // Test missing by holding too long
                if(currentBeat > (Parent.Beat + BeatOffset + 1.0f))
                {
                    Missed = true;
                }
            }
        }

        // Update Rotation
        TickRotation(currentBeat, bps);

        // Update visual Elements
        TickColorAndAlpha(currentBeat, bps);

        // Cleared after the first full tick; Reset sets it again.
        Awake_Once = false;
    }

    /// <summary>
    /// Tutorial-only visual that runs at most once per note, guarded by EffectInstantiated. It
    /// fires when currentBeat + TutorialPlayEarlyByBeat reaches HitBeat minus the offset in beats.
    /// For example, hit beat 20, 2 bps, 0.2 s and 0.5 early beats fire at beat 19.1.
    /// </summary>
    private void HandleEffectSelfPress(float currentBeat, float bps, float fTimeOffsetFromTrigger, Vector2 CachedTapPosition)
    {
		if (Parent.ParentPlayspace.TutorialPlay == false || EffectInstantiated == true) return;
        if (currentBeat + Parent.ParentPlayspace.TutorialPlayEarlyByBeat >= (HitBeat - (bps * fTimeOffsetFromTrigger) ))
	        {
            if(OneCache == null) // only one of these allowed alive
            {
                Parent.ParentPlayspace.TutorialFingerLR = true;
            }

            GameObject PressEffect = null;
            // Sided notes pick their hand and set the flag. An unsided note uses the right hand
            // when the flag is true and then flips the flag, so unsided notes alternate hands.
            if(Parent.EventData.Side == NoteEvent.NoteSide.Left)
            {
                PressEffect = Parent.HitLeftHandFXPrefab;
                Parent.ParentPlayspace.TutorialFingerLR = true;
            }
            else if(Parent.EventData.Side == NoteEvent.NoteSide.Right)
            {
                PressEffect = Parent.HitRightHandFXPrefab;
                Parent.ParentPlayspace.TutorialFingerLR = false;
            }
            else
            {
                PressEffect = Parent.ParentPlayspace.TutorialFingerLR ? Parent.HitRightHandFXPrefab : Parent.HitLeftHandFXPrefab;
                Parent.ParentPlayspace.TutorialFingerLR = !Parent.ParentPlayspace.TutorialFingerLR;
            }

            GameObject EffectInstance = GameObject.Instantiate(PressEffect, (new Vector3(0,0,0)), Quaternion.identity) as GameObject;

            Transform EffectTransform = EffectInstance.transform;
            EffectTransform.parent = this.transform;

            OneCache = EffectInstance;
            // Kept so ResetTap can destroy it.
            SelfPressEffectInstance = EffectInstance;

            EffectInstantiated = true;
        }
    }

    /// <summary>
    /// Returns the playspace AutoPlay flag. The random offset and the tutorial press are handled
    /// whether or not autoplay is on.
    /// </summary>
    private bool VisualAutoHoldControl(float currentBeat, float bps) // returns true if playspace autoplay is active
    {
        // Pick a random timing offset once per note
        if(AutoPlayOffsetPicked == false)
        {
            float HalfTimingWindow = Parent.ParentPlayspace.AutoPlayTimingWindow * 0.5f;
            // For example, a 0.1 s window gives an offset between -0.05 and 0.05 seconds.
            AutoPlayTimeOffset = Random.Range(0.0f, Parent.ParentPlayspace.AutoPlayTimingWindow) - HalfTimingWindow;
            AutoPlayOffsetPicked = true;
        }

        // Handle playspace autoplay
        if (Parent.ParentPlayspace.AutoPlay)
        {
            // The offset is converted to beats with bps. For example, hit beat 8, 2 bps and -0.04
            // s fire the fake tap at beat 7.92.
            if (!AutoPlayTapped && currentBeat >= (HitBeat + (bps * AutoPlayTimeOffset)))
            {
                ProcessTap = true;
                TapPosition = Random.insideUnitCircle * Parent.ParentPlayspace.AutoPlayAccuracy;
                AutoPlayTapped = true;
            }
        }

        HandleEffectSelfPress(currentBeat, bps, (AutoPlayTimeOffset + Parent.ParentPlayspace.TutorialPlayTriggerTimeOffset), TapPosition );

        // After the fake tap, every tick refreshes IsHolding and scatters the hold position within
        // AutoPlayAccuracy, which keeps the grace period alive for hold ticks.
        if(AutoPlayTapped)
        {
			IsHolding = true;
            HoldPosition = Random.insideUnitCircle * Parent.ParentPlayspace.AutoPlayAccuracy;
        }

		return (Parent.ParentPlayspace.AutoPlay);
    }

    /// <summary>
    /// Handles one tick of input: it snapshots and consumes the pending tap, scores hold ticks,
    /// then judges the tap.
    /// </summary>
    private void HandleTapInput(float currentBeat, float bps)
    {
        if(!VisualAutoHoldControl(currentBeat, bps))
        {
            // Without autoplay the trigger uses a fixed 0.2 s offset. If VisualAutoHoldControl
            // already fired the effect, EffectInstantiated makes this call do nothing.
            HandleEffectSelfPress(currentBeat, bps, 0.2f, Vector2.zero);
        }

        bool bTapped = ProcessTap;
        bool bHolding = IsHolding;
        // Consumed before the completion check, so a tap that arrives after the note is complete
        // is dropped and not kept for later.
        ProcessTap = false;

        if(IsComplete)
        {
            return;
        }

        if(bHolding)
        {
            GracePeriodTimeRemaining = Parent.ParentPlayspace.HoldGraceWindowTime;
        }

        // Score the hold ticks
        if(Parent.HoldDuration > 0.0f && currentBeat >= HitBeat)
        {
            // Hold distance in units of the parent's scale: 1.0 is the edge of the note, and
            // anything farther makes ticks miss.
            float HoldDistance = Mathf.Max(0.0f, HoldPosition.magnitude * (1.0f / Parent.Scale));
            Parent.ParentPlayspace.LastTapPosition(Parent.CachedTransform.localPosition, Parent.Scale);

            float BeatsIntoHold = currentBeat - HitBeat;
            bool bAnyTickHit = false;
            int TickCount = 0;
            while(BeatsIntoHold - LastHeldBeat >= 0.25f)
            {
                TickCount++;
                if(GracePeriodTimeRemaining > float.Epsilon && HoldDistance <= 1.0f)
                {
                    bAnyTickHit = true;
                    Parent.ParentPlayspace.ScoreHoldTickHit(HoldDistance, 1u);
                }
                else
                {
                    Parent.ParentPlayspace.ScoreHoldTickMiss(1u);
                }
                LastHeldBeat += 0.25f;
            }

            // At most one miss effect plays per tick batch, and only when no tick in it hit.
            if(!bAnyTickHit && TickCount > 0 && Parent.MissFXPrefab != null)
            {
                PlayMissFX(Parent.CachedTransform.position + Vector3.back);
            }

            // Finer combo ticks only award points; a tick missed by grace or distance just
            // advances the cursor.
            while(BeatsIntoHold - LastHoldTickBeat >= SubBeatInterval)
            {
                if(GracePeriodTimeRemaining > float.Epsilon && HoldDistance <= 1.0f)
                {
                    Parent.ParentPlayspace.ScoreHoldTickCombo(1u);
                }
                LastHoldTickBeat += SubBeatInterval;
            }
        }

        // Judge the tap
        if(!bTapped || TapJudged || Parent.Scale <= float.Epsilon)
        {
            return;
        }

        // Clamped, so a tap at 1.5 times the scale counts as distance 1.
        float TapDistance = Mathf.Clamp01(TapPosition.magnitude * (1.0f / Parent.Scale));
        float TimeFromBeat = float.PositiveInfinity;
        if(bps > float.Epsilon)
        {
            // Latency compensation applies only after a real touch has set
            // HiScoreInputChangeEnabled; autoplay taps leave it off. For example, hit beat 16,
            // current beat 16.1 and 2 bps without compensation give 0.05 s.
            float InputResponseBeats = HiScoreInputChangeEnabled ? bps * SubSystem<GameplayMgr>.Instance.CalcBPMScaledInputResponeTime(PlaybackSequencer.Instance.CurrentBpm) : 0.0f;
            TimeFromBeat = Mathf.Abs(HitBeat - (currentBeat - InputResponseBeats)) / bps;
        }
        // +1 when the tap is before the hit beat and -1 after it, using the uncompensated beat. It
        // signs the offset passed to scoring.
        float TimingSign = Mathf.Sign(HitBeat - currentBeat);
        Vector3 FXPosition = Parent.CachedTransform.position + Vector3.back;

        // Windows are tested from narrowest to widest, each against half its total width. For
        // example, with 0.05 s perfect and 0.1 s good windows, 0.04 s off fails perfect (0.025)
        // but passes good (0.05).
        if(TimeFromBeat <= Parent.ParentPlayspace.PerfectWindowTime * 0.5f)
        {
            Parent.ParentPlayspace.LastTapPosition(Parent.CachedTransform.localPosition, Parent.Scale);
            Parent.ParentPlayspace.ScoreTapPerfectHit(TimeFromBeat * TimingSign, TapDistance);
            PlayPerfectPlusFX(FXPosition);
            TempScale.Set(TapPosition.x, TapPosition.y, 0.0f);
            PlayHitFX(FXPosition + TempScale);
            TapJudged = true;
        }
        else if(TimeFromBeat <= Parent.ParentPlayspace.GoodHitWindowTime * 0.5f)
        {
            Parent.ParentPlayspace.LastTapPosition(Parent.CachedTransform.localPosition, Parent.Scale);
            Parent.ParentPlayspace.ScoreTapGoodHit(TimeFromBeat * TimingSign, TapDistance);
            PlayPerfectFX(FXPosition);
            TempScale.Set(TapPosition.x, TapPosition.y, 0.0f);
            PlayHitFX(FXPosition + TempScale);
            TapJudged = true;
        }
        else if(currentBeat < HitBeat && TimeFromBeat <= Parent.ParentPlayspace.EarlyLateHitWindowTime * 0.5f)
        {
            Parent.ParentPlayspace.ScoreTapEarlyHit(TimeFromBeat * TimingSign, TapDistance);
            PlayEarlyFX(FXPosition);
            TapJudged = true;
        }
        else if(currentBeat > HitBeat && TimeFromBeat <= Parent.ParentPlayspace.EarlyLateHitWindowTime * 0.5f)
        {
            Parent.ParentPlayspace.ScoreTapLateHit(TimeFromBeat * TimingSign, TapDistance);
            PlayLateFX(FXPosition);
            TapJudged = true;
        }
        else if(currentBeat < HitBeat)
        {
            Parent.ParentPlayspace.ScoreTapTooSoonHit(TimeFromBeat * TimingSign, TapDistance);
        }
        else
        {
            Parent.ParentPlayspace.ScoreTapTooLateHit(TimeFromBeat * TimingSign, TapDistance);
            PlayMissFX(FXPosition);
            Missed = true;
            TapJudged = true;
        }
    }

    /// <summary>
    /// Rotation is in radians. Forward rotation lerps from -π to π across the rotate-in/rotate-out
    /// span, and backward rotation lerps toward -2π by the hold end. Once judged, the angle is
    /// capped by fFinalAngle, which is computed from the latency-compensated beat. Mathf.Lerp
    /// clamps progress to 0..1.
    /// </summary>
    public void TickRotation(float currentBeat, float bps)
    {
        // Calculate final angle
        float fFinalAngle = 0.0f;
        if(TapJudged == true)
        {
			float CurrentBeatComittingToDisplay = currentBeat - (bps * (HiScoreInputChangeEnabled ? SubSystem<GameplayMgr>.Instance.CalcBPMScaledInputResponeTime(PlaybackSequencer.Instance.CurrentBpm) : 0.0f));
			float ActiveTapDisplayDuration = HitBeat - Parent.ParentPlayspace.RotateInBeats;
			float ActiveHoldDisplayDuration = HitBeat + Parent.ParentPlayspace.RotateOutBeats;
			// For example, hit beat 10 with 2 rotate-in and 2 rotate-out beats spans beats 8 to
			// 12, so a compensated beat of 10 gives 0.5 and an angle of 0.
			float fPercentCompleted = (CurrentBeatComittingToDisplay - ActiveTapDisplayDuration) / (ActiveHoldDisplayDuration - ActiveTapDisplayDuration);
			fFinalAngle = Mathf.Lerp( -Mathf.PI, Mathf.PI, fPercentCompleted);
        }
            
        // Calculate new rotation
        switch(RotationState)
        {
            case Tap.ERotationState.Stopped:
                {
                    // Clamp to currently existing value
                    if(TapJudged == true)
                        Rotation = Mathf.Min(fFinalAngle, Rotation);
                }
                break;

            case Tap.ERotationState.RotateForward:
                {
					float ActiveTapDisplayDuration = HitBeat - Parent.ParentPlayspace.RotateInBeats;
					float ActiveHoldDisplayDuration = HitBeat + Parent.ParentPlayspace.RotateOutBeats;
                    float fPercentCompleted = (currentBeat - ActiveTapDisplayDuration) / (ActiveHoldDisplayDuration - ActiveTapDisplayDuration);
                    Rotation = Mathf.Lerp( - Mathf.PI, Mathf.PI, fPercentCompleted);
                }
                break;

            case Tap.ERotationState.RotateBackwards:
                {
					float nMinBeat = RotationCompleteBeat;
					float nMaxBeat = HitBeat + Parent.HoldDuration;
					// For example, capture at beat 10, hit beat 10, hold 2 and a history of 0: at
					// beat 11 progress is 0.5, giving -π.
					float nPercentCompleted = (currentBeat - nMinBeat) / (nMaxBeat - nMinBeat);
                    Rotation = Mathf.Lerp(RotateHistory, - 2.0f * Mathf.PI, nPercentCompleted);

                    // Clamp to currently existing value
                    if(TapJudged == true)
                        Rotation = Mathf.Min(fFinalAngle, Rotation);
                }
                break;
        }
    }

    /// <summary>
    /// Order matters. The center colour resets the base colour, the flash brightens it, then Alpha
    /// is computed and all of them are written to the mesh.
    /// </summary>
    public void TickColorAndAlpha(float currentBeat, float bps)
    {
        TickCenterColor(currentBeat, bps);
        TickFlashColor(currentBeat, bps);

        // Apply fade to effects
        TickTransparency(currentBeat, bps);
        TickMaterialColorsAndRings(currentBeat);
    }

    /// <summary>
    /// Starts from the quantization colour every tick. Hold and Follow taps then show the on or off
    /// colour from the hit beat through the fade-out, based on the grace period.
    /// </summary>
    void TickCenterColor(float currentBeat, float bps)
    {
        DisplayColor = QuantizationColor;

        if(Type == Tap.EType.Hold || Type == Tap.EType.Follow)
        {
            if(currentBeat >= HitBeat && currentBeat < (HitBeat + Parent.HoldDuration + Parent.ParentPlayspace.HoldFadeOutBeats))
            {
                DisplayColor = GracePeriodTimeRemaining > 0.0f ? Note.Colors.HoldOnColor : Note.Colors.HoldOffColor;
            }
        }
    }

    /// <summary>
    /// FadeIn lerps alpha from 0 to 1 between FadeInBeginningBeat and FadeInBeats before the hit.
    /// For example, hit beat 20 with 4 and 2 fades from beat 16 to beat 18. FadeOut starts at the
    /// hold end, or at the hit beat for taps.
    /// </summary>
    void TickTransparency(float currentBeat, float bps)
    {
        switch(FadeState)
        {
            case Tap.EFadeState.Hide:
                {
                    Alpha = 0.0f;
                }
                break;

            case Tap.EFadeState.Show:
                {
                    Alpha = 1.0f;
                }
                break;

            case Tap.EFadeState.FadeIn:
                {
                    //Calculate fade progress then update the alpha
					float fFadeInStartBeat = HitBeat - CachedPlayspace.FadeInBeginningBeat;
                    float fFadeInEndBeat = HitBeat - CachedPlayspace.FadeInBeats;
                    float fProgress = (currentBeat - fFadeInStartBeat) / (fFadeInEndBeat - fFadeInStartBeat);
                    Alpha = Mathf.Lerp(0.0f, 1.0f, fProgress);
                }
                break;

            case Tap.EFadeState.FadeOut:
                {
                    //Calculate fade progress then update the alpha
					float fFadeOutStartBeat = Parent.HoldDuration > 0.0f ? HitBeat + Parent.HoldDuration : HitBeat;
                    float fFadeOutMaxTime = Parent.HoldDuration > 0.0f ? CachedPlayspace.HoldFadeOutBeats : CachedPlayspace.FadeOutBeats;
                    float fFadeOutEndBeat = fFadeOutStartBeat + fFadeOutMaxTime;
                    float fProgress = (currentBeat - fFadeOutStartBeat) / (fFadeOutEndBeat - fFadeOutStartBeat);
                    Alpha = Mathf.Lerp(1.0f, 0.0f, fProgress);
                }
                break;

            default:
                {
                    Alpha = 0.0f;
                }
                break;
        }

        // Apply note opacity last.
        Alpha = Mathf.Min(Parent.FadeAlpha, Alpha);
    }

    /// <summary>
    /// A complete note starts from NullColor with each channel raised to at least alpha squared. At
    /// alpha 0.5 the floor is 0.25, so the colour sinks back as it fades. Otherwise each channel is
    /// raised to at least the flash intensity.
    /// </summary>
    void TickFlashColor(float currentBeat, float bps)
    {
        float Flash = 0.0f;
        if(IsComplete) // Hit so Transparent out
        {
            DisplayColor = Note.Colors.NullColor;
            float TransparencyCurve = Alpha * Alpha;
            TempHeldColor.r = Mathf.Clamp01(Mathf.Max(DisplayColor.BaseColor.r, TransparencyCurve));
            TempHeldColor.g = Mathf.Clamp01(Mathf.Max(DisplayColor.BaseColor.g, TransparencyCurve));
            TempHeldColor.b = Mathf.Clamp01(Mathf.Max(DisplayColor.BaseColor.b, TransparencyCurve));
            TempHeldColor.a = 1.0f;
            _DisplayColor.SetBaseColor(TempHeldColor);
        }
        else
        {
            // Assign intensity
			float TimeFromBeat = Mathf.Abs(HitBeat - currentBeat) / bps;
			// Seconds from the hit beat, with no latency compensation. Full intensity applies
			// within NoteFlashOnTime, and a transition follows up to NoteFlashTotalTime.
			if( TimeFromBeat <= Parent.ParentPlayspace.NoteFlashTotalTime) 
            {
                if(TimeFromBeat <= CachedPlayspace.NoteFlashOnTime)
                {
                    Flash = CachedPlayspace.FlashIntensity;
                }
                else
                {
                    if (CachedPlayspace.NoteFlashTransitionTime > float.Epsilon)
                    {
                        float CurveProgress = 1.0f - Mathf.Clamp01((TimeFromBeat - CachedPlayspace.NoteFlashOnTime) / CachedPlayspace.NoteFlashTransitionTime);

                        // The same progress value feeds two opposite Lerps. For example, with
                        // intensity 1, on-time 0.05 and transition 0.1, being 0.1 s early or 0.1 s
                        // late both give progress 0.5 and flash 0.5.
                        Flash = currentBeat < HitBeat
							? Mathf.Lerp(0.0f, CachedPlayspace.FlashIntensity, CurveProgress)
							: Mathf.Lerp(CachedPlayspace.FlashIntensity, 0.0f, CurveProgress);
                    }
                }

				TempHeldColor.r = Mathf.Clamp01(Mathf.Max(DisplayColor.BaseColor.r, Flash));
				TempHeldColor.g = Mathf.Clamp01(Mathf.Max(DisplayColor.BaseColor.g, Flash));
				TempHeldColor.b = Mathf.Clamp01(Mathf.Max(DisplayColor.BaseColor.b, Flash));
                TempHeldColor.a = 1.0f;
                _DisplayColor.SetBaseColor(TempHeldColor);
            }
        }
    }

    /// <summary>
    /// The renderer is enabled only when the tap is not hidden and the fade-in has begun. Per-frame
    /// data goes to the shader through the vertex attributes. The final check turns the renderer
    /// off again whenever alpha is about zero.
    /// </summary>
    void TickMaterialColorsAndRings(float currentBeat)
    {
        if(FadeState != Tap.EFadeState.Hide && currentBeat >= HitBeat - CachedPlayspace.FadeInBeginningBeat)
        {
            if(!CachedRenderer.enabled)
            {
                CachedRenderer.enabled = true;
            }

            if(!Mathf.Approximately(Alpha, 0.0f))
            {
                TempColor = DisplayColor.BaseColor;
                TempColor.a = Alpha;
                TempVec2.x = Rotation;
                TempVec3.Set(DisplayColor.HueColor.r, DisplayColor.HueColor.g, DisplayColor.HueColor.b);
                TempVec4.Set(DisplayColor.HotColor.r, DisplayColor.HotColor.g, DisplayColor.HotColor.b, 0.0f);

                // Pass the per frame data to the vertex shader through the vertex attributes
                for(int i = 0; i < VertCount; i++)
                {
                    // The same values go to every vertex, so the shader reads one uniform value
                    // per tap. Color converts to Color32 implicitly here.
                    FrameContextColors[i] = TempColor;
                    FrameContextSecondaryUVs[i] = TempVec2;
                    FrameContextNormals[i] = TempVec3;
                    FrameContextTangents[i] = TempVec4;
                }

                CachedHoldMesh.colors32 = FrameContextColors;
                CachedHoldMesh.normals = FrameContextNormals;
                CachedHoldMesh.uv1 = FrameContextSecondaryUVs;
                CachedHoldMesh.tangents = FrameContextTangents;
                // The filled mesh is assigned, then the references swap so the next write goes
                // into the other copy.
                _meshFilter.sharedMesh = CachedHoldMesh;

                // Swap the buffered meshes
                Mesh SwapMesh = CachedHoldMesh;
                CachedHoldMesh = TempHoldMesh;
                TempHoldMesh = SwapMesh;
            }
        }
        else if(CachedRenderer.enabled)
        {
            CachedRenderer.enabled = false;
        }

        if(Mathf.Approximately(Alpha, 0.0f))
        {
            CachedRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Entry point for a real touch, in the note's local space. The next HandleTapInput consumes
    /// the tap. Latency compensation stays on for this note until Reset.
    /// </summary>
    public void OnTouchPressed(Vector2 localHitPosition)
    {
        // Setup to process the tap messages
        ProcessTap = true;
        HiScoreInputChangeEnabled = true;
        IsHolding = true;

        // Cache touch positions
        TapPosition = localHitPosition;
        HoldPosition = localHitPosition;
    }

    /// <summary>
    /// Each call refreshes the short hold window; without repeated calls IsHolding lapses once
    /// Update drains HoldFXDuration.
    /// </summary>
    public void OnTouchChanged(Vector2 localHoldPosition)
    {
        // Setup to process the tap messages
		IsHolding = true;
        HoldPosition = localHoldPosition;
    }

    /// <summary>
    /// Ends holding immediately and takes the last hold position as the release position.
    /// </summary>
    public void OnTouchReleased()
    {
		ProcessRelease = true;
		IsHolding = false;
		ReleasePosition = HoldPosition;
    }

   /// <summary>
   /// The first call instantiates the effect from the parent's prefab under the playspace and keeps
   /// its emitter in a static field. Later calls only move that emitter before emitting.
   /// </summary>
   void PlayMissFX(Vector3 fxPosition)
    {
        if(MissFXEmitter == null)
        {
            var instance = GameObject.Instantiate(Parent.MissFXPrefab, fxPosition, Quaternion.identity) as GameObject;
            Transform xform = instance.transform;
            xform.parent = Parent.ParentPlayspace.transform;
            xform.localScale = Vector3.one;
            MissFXEmitter = instance.GetComponent<ParticleEmitter>();
        }

		else
			MissFXEmitter.transform.position = fxPosition;

        MissFXEmitter.Emit();
    }

    /// <summary>
    /// Same lazy creation and reuse as PlayMissFX, using the perfect prefab.
    /// </summary>
    void PlayPerfectFX(Vector3 fxPosition)
    {
        if(PerfectFXEmitter == null)
        {
            var instance = GameObject.Instantiate(Parent.PerfectFXPrefab, fxPosition, Quaternion.identity) as GameObject;
            Transform xform = instance.transform;
            xform.parent = Parent.ParentPlayspace.transform;
            xform.localScale = Vector3.one;
            PerfectFXEmitter = instance.GetComponent<ParticleEmitter>();
        }

		else
			PerfectFXEmitter.transform.position = fxPosition;

        PerfectFXEmitter.Emit();
    }

    void PlayPerfectHitFX(Vector3 fxPosition)
    {
        if(PerfectHitFXEmitter == null && Parent.PerfectHitFXPrefab != null)
        {
            var instance = GameObject.Instantiate(Parent.PerfectHitFXPrefab, fxPosition, Quaternion.identity) as GameObject;
            Transform xform = instance.transform;
            xform.parent = Parent.ParentPlayspace.transform;
            xform.localScale = Vector3.one;
            PerfectHitFXEmitter = instance.GetComponent<ParticleEmitter>();
		}

		else
			PerfectHitFXEmitter.transform.position = fxPosition;

        PerfectHitFXEmitter.Emit();
    }

    void PlayPerfectPlusFX(Vector3 fxPosition)
    {
        if(PerfectHitFXEmitter == null && Parent.PerfectPlusFXPrefab != null)
        {
            var instance = GameObject.Instantiate(Parent.PerfectPlusFXPrefab, fxPosition, Quaternion.identity) as GameObject;
            Transform xform = instance.transform;
            xform.parent = Parent.ParentPlayspace.transform;
            xform.localScale = Vector3.one;
            PerfectHitFXEmitter = instance.GetComponent<ParticleEmitter>();
		}

		else
			PerfectHitFXEmitter.transform.position = fxPosition;

        PerfectHitFXEmitter.Emit();
    }

    /// <summary>
    /// The locator prefab is optional at creation time; once made, the emitter is moved to the tap
    /// position offset given by HandleTapInput.
    /// </summary>
    void PlayHitFX(Vector3 fxPosition)
    {
        if(LocatorFXEmitter == null)
        {
			if (Parent.HitLocatorFXPrefab != null)
			{
				var instance = GameObject.Instantiate(Parent.HitLocatorFXPrefab, fxPosition, Quaternion.identity) as GameObject;
				Transform xform = instance.transform;
				xform.parent = Parent.ParentPlayspace.transform;
				xform.localScale = Vector3.one;
				LocatorFXEmitter = instance.GetComponent<ParticleEmitter>();
			}
        }

		else
			LocatorFXEmitter.transform.position = fxPosition;

        LocatorFXEmitter.Emit();
    }

    /// <summary>
    /// Late and early effects follow the same lazy, shared pattern with their own optional prefabs.
    /// </summary>
    void PlayLateFX(Vector3 fxPosition)
    {
        if(LateFXEmitter == null)
        {
			if (Parent.LateFXPrefab != null)
			{
				var instance = GameObject.Instantiate(Parent.LateFXPrefab, fxPosition, Quaternion.identity) as GameObject;
				Transform xform = instance.transform;
				xform.parent = Parent.ParentPlayspace.transform;
				xform.localScale = Vector3.one;
				LateFXEmitter = instance.GetComponent<ParticleEmitter>();
			}
        }

		else
			LateFXEmitter.transform.position = fxPosition;

        LateFXEmitter.Emit();
    }

    void PlayEarlyFX(Vector3 fxPosition)
    {
        if(EarlyFXEmitter == null)
        {
			if (Parent.EarlyFXPrefab != null)
			{
				var instance = GameObject.Instantiate(Parent.EarlyFXPrefab, fxPosition, Quaternion.identity) as GameObject;
				Transform xform = instance.transform;
				xform.parent = Parent.ParentPlayspace.transform;
				xform.localScale = Vector3.one;
				EarlyFXEmitter = instance.GetComponent<ParticleEmitter>();
			}
        }

		else
			EarlyFXEmitter.transform.position = fxPosition;

        EarlyFXEmitter.Emit();
    }

    void PlayGoodHitFX(Vector3 fxPosition)
    {
        if(GoodHitFXEmitter == null)
        {
			if (Parent.GoodHitFXPrefab != null)
			{
                var instance = GameObject.Instantiate(Parent.GoodHitFXPrefab, fxPosition, Quaternion.identity) as GameObject;
				Transform xform = instance.transform;
				xform.parent = Parent.ParentPlayspace.transform;
				xform.localScale = Vector3.one;
				GoodHitFXEmitter = instance.GetComponent<ParticleEmitter>();
			}
        }

		else
			GoodHitFXEmitter.transform.position = fxPosition;

        GoodHitFXEmitter.Emit();
    }

    /// <summary>
    /// Static. It nulls the listed emitters so the next Play* call builds them again from the
    /// then-current parent's prefabs.
    /// </summary>
    public static void ResetEffectCache()
    {
        if (MissFXEmitter != null)
        {
            GameObject.DestroyObject(MissFXEmitter);
            MissFXEmitter = null;
        }

        if (PerfectFXEmitter != null)
        {
            GameObject.DestroyObject(PerfectFXEmitter);
            PerfectFXEmitter = null;
        }

        if (PerfectHitFXEmitter != null)
        {
            GameObject.DestroyObject(PerfectHitFXEmitter);
            PerfectHitFXEmitter = null;
        }

        if (PerfectPlusFXEmitter != null)
        {
            GameObject.DestroyObject(PerfectPlusFXEmitter);
            PerfectPlusFXEmitter = null;
        }

        if (LocatorFXEmitter != null)
        {
            GameObject.DestroyObject(LocatorFXEmitter);
            LocatorFXEmitter = null;
        }

        if (LateFXEmitter != null)
        {
            GameObject.DestroyObject(LateFXEmitter);
            LateFXEmitter = null;
        }

        if (EarlyFXEmitter != null)
        {
            GameObject.DestroyObject(EarlyFXEmitter);
            EarlyFXEmitter = null;
        }
    }
}
