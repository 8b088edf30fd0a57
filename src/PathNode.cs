/*
 * Draws one dot or underlay segment along a moving or follow note path. PreCache must run once
 * first to grab the renderer and copy the source mesh into two buffer meshes. Init then places,
 * scales, rotates and colours the node for a given parent note and beat. Each beat, Tick picks a
 * fade state, and TickColorAndAlpha writes the colour into the per-vertex arrays of the spare mesh
 * before swapping it in. Reset clears per-use state so the same object can be initialised again
 * without repeating PreCache.
 */
using UnityEngine;
using System.IO;




/*
 * A PathNode (or GemNode) is a dot placed along Moving and Follow Note paths
 * */
public class PathNode : MonoBehaviour 
{
    // Material for the dots along a path
    public Material PathNodeMat;

    // Material for the underlay of a path
    public Material PathUnderlayMat;

    /// <summary>
    /// Source of the template mesh read by PreCache, and the target that each colour write swaps
    /// the buffers into.
    /// </summary>
    public MeshFilter _meshFilter;

    // Double buffer that stores the changing vert data.
    private Mesh _firstNodeMesh;
    private Mesh _secondNodeMesh;
    /// <summary>
    /// The mesh filled on the next colour write. After assigning it to the filter it swaps with
    /// _frontMesh, so writes always go to the mesh not currently assigned.
    /// </summary>
    private Mesh _backMesh;
    private Mesh _frontMesh;
    private int _vertexCount;
    private Color32[] _vertexColors32;
    private Vector3[] _normals;
    private Vector4[] _tangents;

    /// <summary>
    /// Kept in 0..1 by the Alpha setter, and further capped by the parent note's FadeAlpha on each
    /// tick.
    /// </summary>
    private float _maxAlpha;

    // Path nodes may appear smaller then 1.0
    private float _scale = 1.0f;

    // Color defnitions for a path node.
    private NoteColor _noteColor;

    private Material _sharedMat;
    private Renderer _meshRenderer;
        
    // The position we should be at, regardless of if our parent has moved
    private Vector3 _position;
    private Vector3 _color;
    private Vector4 _hotColor;

    protected enum EFadeState { Hide, Show, FadeIn, FadeOut }

    private bool _isActive;

    public Vector3 _v3Buffer0 = Vector3.one;
    
    #region Types

    public enum Type
    {
        Moving,
        Follow,
        FollowPath,
        MovingPath
    }

    #endregion
    private EFadeState _fadeState = EFadeState.Hide;

    private Type _type;

    private Color _packedColor;
    
    public PathNode()
    {
        _firstNodeMesh = new Mesh();
        _secondNodeMesh = new Mesh();

        _scale = 1.0f;
                
        _noteColor.InitBaseColor();
    }

    #region Properties

    public float Beat
    {
        get;
        private set;
    }

    public Note Parent
    {
        get;
        private set;
    }


    public bool IsDead
    {
        get;
        private set;
    }

    public Transform CachedTransfrom
    {
        get;
        private set;
    }

    #endregion

    public float Alpha
    {
        get { return _maxAlpha; }
        set { _maxAlpha = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// Leaves the renderer, cached arrays and meshes alone, so PreCache does not need to run again.
    /// </summary>
    public void Reset()
    {
        Beat = 0;
        Parent = null;
        IsDead = false;
        _maxAlpha = 0;
        _scale = 1.0f;		
        _fadeState = EFadeState.Hide;
        _isActive = false;
        _hasBeenShown = false;
    }

    public void PreCache()
    {
        // The renderer reference doubles as a done flag, so the copy below happens only on the
        // first call.
        if (_meshRenderer == null)
        {
            _sharedMat = gameObject.renderer.sharedMaterial;
            _meshRenderer = gameObject.renderer;
            _backMesh = _firstNodeMesh;
            _frontMesh = _secondNodeMesh;

            Mesh msh = _meshFilter.mesh;

            _vertexCount = msh.vertices.Length;

            // Existing per-vertex arrays are reused only when their length matches the vertex
            // count. Otherwise fresh zeroed arrays are allocated, and the colour writes fill them
            // later.
            _vertexColors32 = msh.colors32 != null && msh.colors32.Length == _vertexCount ? msh.colors32 : new Color32[_vertexCount];
            _normals = msh.normals != null && msh.normals.Length == _vertexCount ? msh.normals : new Vector3[_vertexCount];
            _tangents = msh.tangents != null && msh.tangents.Length == _vertexCount ? msh.tangents : new Vector4[_vertexCount];           

            // Both buffers share the same geometry; only their colours, normals and tangents
            // differ later.
            _firstNodeMesh.vertices = msh.vertices;
            _secondNodeMesh.vertices = msh.vertices;
            
            _firstNodeMesh.triangles = msh.triangles;
            _secondNodeMesh.triangles = msh.triangles;

            _firstNodeMesh.uv = msh.uv;
            _secondNodeMesh.uv = msh.uv;
        }
    }

    public void Init(Note parent, float beat, Vector2 position, Vector2 prevPosition, Type type)
    {       
        // Hidden until a colour write enables it again.
        _meshRenderer.enabled = false;

        Parent = parent;
        Beat = beat;

        if (CachedTransfrom == null)
            CachedTransfrom = gameObject.transform;



        // Subtracted from the parent's z below. With -100, a Moving node sits at parent z plus
        // 100; with 5.045, a Follow node sits at parent z minus 5.045.
        float actualYDistFromNote = 0.0f;
        _type = type;

        //These should be in our own space, we can convert them to our parents space
        switch (type)
        {
            case Type.Moving:
                _scale = Parent.ParentPlayspace.MovingNodeScale;
                gameObject.renderer.sharedMaterial = PathNodeMat;

                actualYDistFromNote = -100;

                break;
            case Type.Follow:               
                _scale = 1.0f;
                gameObject.renderer.sharedMaterial = PathNodeMat;
                actualYDistFromNote = 5.045f;               
                
                break;

            case Type.FollowPath:            
                gameObject.renderer.sharedMaterial = PathUnderlayMat;
                _scale = .75f;
                actualYDistFromNote = 5.5f;                
                break;
            case Type.MovingPath:                
                gameObject.renderer.sharedMaterial = PathUnderlayMat;
                _scale = .5f;

                actualYDistFromNote = -95;
                break;
        }

        // Both points use the playspace's X and Y mapping. The previous point only serves to aim
        // path segments.
        Vector3 prevNodePos = new Vector3(Parent.ParentPlayspace.CalcXPos(prevPosition.x), Parent.ParentPlayspace.CalcYPos(prevPosition.y), Parent.CachedTransform.position.z - actualYDistFromNote);
        _position = new Vector3(Parent.ParentPlayspace.CalcXPos(position.x), Parent.ParentPlayspace.CalcYPos(position.y), Parent.CachedTransform.position.z - actualYDistFromNote);        

        CachedTransfrom.parent = Parent.CachedTransform;
        // Set as the difference from the parent's world position; Update reapplies it every frame.
        CachedTransfrom.localPosition = (_position - Parent.CachedTransform.position);

        CachedTransfrom.localScale = new Vector3(_scale, _scale, _scale);
        Vector3 leftControlPos = (_position - prevNodePos);

        // Only path segments are aimed along the step from the previous node. A zero-length step
        // has no direction, so such segments, like all dots, get identity world rotation.
        if ((type == Type.MovingPath || type == Type.FollowPath) && leftControlPos.sqrMagnitude > 0)
        {
            Quaternion rot = Quaternion.LookRotation(leftControlPos.normalized, Vector3.forward);
            rot = rot * Quaternion.Euler(-90.0f, 0, -90.0f);

            CachedTransfrom.localRotation = rot;
        }
        else
        {
            CachedTransfrom.rotation = Quaternion.identity;
        }

        if (type == Type.Follow)
        {
            // Follow dots take the quantization colour for their beat, shifted by the sequencer's
            // offset at that beat. Follow-path underlays use the follow colour, and both moving
            // types use the null colour.
            _noteColor.Set(Note.Colors.GetColorForQuantization(Note.AutoPickQuantization(this.Beat + PlaybackSequencer.Instance.GetBeatQuantizationOffset(this.Beat))));
        }
        else if (type == Type.FollowPath)
        {
            _noteColor.Set(Note.Colors.FollowColor);
        }
        else
        {
            _noteColor.Set(Note.Colors.NullColor);
        }

    }

    public void Update()
    {
        CachedTransfrom.localPosition = (_position - Parent.CachedTransform.position);
    }

    bool _hasBeenShown = false;
    /// <summary>
    /// Before the node's beat it fades in; from its beat onward it hides and reports IsDead.
    /// </summary>
    public void Tick(float currentBeat,float bps)
    {
        float timeoutMarker1 = this.Beat;

        // Clamp:
        if (currentBeat < timeoutMarker1)
        {            
            _fadeState = EFadeState.FadeIn;
        }
        
        else if (currentBeat >= timeoutMarker1 && currentBeat < this.Beat)
        {                        
            _fadeState = EFadeState.Show;
        }
        else if (currentBeat >= this.Beat)
        {                        
            _fadeState = EFadeState.Hide;
            IsDead = true;
        }

        TickColorAndAlpha(currentBeat,bps);
    }

    public void TickColorAndAlpha(float currentBeat, float bps)
    {
        switch (_fadeState)
        {
            case EFadeState.FadeOut:
                Alpha = 0.0f;
                break;

            case EFadeState.Hide:
                Alpha = 0.0f;
                break;
            case EFadeState.Show:
                Alpha = 1.0f;
                break;
            case EFadeState.FadeIn:
                {
                    // The fade-in runs from four beats to one beat before the node's beat. With
                    // Beat 10 and currentBeat 7.5, t is 1.5 / 3 = 0.5, so Alpha is 0.5. From beat
                    // 9 on, t exceeds 1 and Mathf.Lerp clamps Alpha to 1.
                    float timeFadeInStartBeat = this.Beat - (4.0f);
                    float timeFadeInEndBeat = this.Beat - 1.0f;

                    if (currentBeat >= timeFadeInStartBeat)
                    {
                        float t = (currentBeat - timeFadeInStartBeat) / (timeFadeInEndBeat - timeFadeInStartBeat);
                        Alpha = Mathf.Lerp(0.0f, 1.0f, t);
                    }
                    else
                    {
                        Alpha = 0.0f;
                    }
                }
                break;
        }

        // The node never shows more opaque than its parent note.
        if (Alpha > Parent.FadeAlpha)
        {
            Alpha = Parent.FadeAlpha;
        }

        bool show = _fadeState == EFadeState.Show;

        // Colours are rewritten on every tick outside Show. In Show they are written only on the
        // first tick, because _hasBeenShown then blocks repeats until the state leaves Show.
        if (!show || (show && !_hasBeenShown))
        {
            _hasBeenShown = show;

            switch (_fadeState)
            {                
                case EFadeState.FadeIn:
                case EFadeState.FadeOut:
                case EFadeState.Show:                
                {
                    if (!_meshRenderer.enabled)
                        _meshRenderer.enabled = true;

                    // Nothing is written for a fully transparent node; the renderer is switched
                    // off below instead.
                    if (!Mathf.Approximately(Alpha,0))
                    {
                        _packedColor = _noteColor.BaseColor;
                        _packedColor.a = _maxAlpha;

                        // Normals and tangents carry the hue and hot colours as vertex data rather
                        // than lighting directions. The vertex colour carries the base colour with
                        // the current alpha.
                        _color.Set(_noteColor.HueColor.r, _noteColor.HueColor.g, _noteColor.HueColor.b);
                        _hotColor.Set(_noteColor.HotColor.r, _noteColor.HotColor.g, _noteColor.HotColor.b, 0);

                        for (int i = 0; i < _vertexCount; ++i)
                        {
                            _vertexColors32[i] = (Color32)_packedColor;
                            _normals[i] = _color;
                            _tangents[i] = _hotColor;
                        }

                        _backMesh.colors32 = _vertexColors32;
                        _backMesh.normals = _normals;
                        _backMesh.tangents = _tangents;

                        _meshFilter.sharedMesh = _backMesh;

                        // Double buffering requires swapping.
                        Mesh swap = _backMesh;
                        _backMesh = _frontMesh;
                        _frontMesh = swap;
                    }
                }
                break;
                case EFadeState.Hide:
                    if (_meshRenderer.enabled)
                        _meshRenderer.enabled = false;

                    break;
            }
        }

        // Runs after every state branch, so a near-zero alpha hides the node even in FadeIn or
        // Show.
        if (Mathf.Approximately(Alpha, 0))
        {
            _meshRenderer.enabled = false;
        }
    }
}
