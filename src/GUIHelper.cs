/*
 * Inspector-only holder of a debug GUI toggle and two state machines with their inactive states.
 */
using UnityEngine;

public class GUIHelper : MonoBehaviour
{
    public bool enabledDebugGUI;
    public EnhancedMonoBehavior debugGUIObject;
    public StateMachine ThisLayer;
    public StateBase ThisLayerInactiveState;
    public StateMachine Overlay;
    public StateBase OverlayInactiveState;
}
