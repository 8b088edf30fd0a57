/*
 * Forwards touch input to subscribers: each frame, Update attaches HandleTouch to the TouchScript
 * component's OnTouch if nothing is attached yet. Until it finds a CameraLayer on the main camera,
 * Update keeps looking and limits it to layer 9 (mask 1 << 9). HandleTouch passes each touch on to
 * this class's OnTouch listeners.
 */
using UnityEngine;
using TouchScript;
using TouchScript.Layers;

/// <summary>
/// Instance which will manage default Input.
/// </summary>
public partial class InputMgr : SubSystem<InputMgr>
{
    public delegate void TouchEvent();
    public TouchEvent OnTouch;

    public TouchScriptNGUI TouchScript;
    private CameraLayer mainLayer;

    /// <summary>
    /// Initializes a new instance of the <see cref="InputMgr"/> class.
    /// </summary>
    public InputMgr() : base()
    {
    }   

    protected override void OnInitialized()
    {
        base.OnInitialized();
    }

    protected void Update()
    {
        if(TouchScript != null)
        {
            // The null check keeps HandleTouch from being added twice, but if another handler is
            // attached first, HandleTouch is never added.
            if(TouchScript.OnTouch == null)
            {
                TouchScript.OnTouch += HandleTouch;
            }
        }

        if(mainLayer == null)
        {
            mainLayer = Camera.main.gameObject.GetComponent<CameraLayer>();
            if(mainLayer != null)
            {
                mainLayer.LayerMask = 1 << 9;
            }
        }
    }

    protected void HandleTouch()
    {
        if(OnTouch != null)
        {
            OnTouch.Invoke();
        }
    }    
}
