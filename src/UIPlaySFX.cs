/*
 * Plays the configured system sound cue through the audio subsystem when the chosen NGUI input
 * event reaches this object, as long as the component is enabled. Each handler checks the one
 * selected trigger, so a component responds to only one kind of event.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Play SFX")]
public class UIPlaySFX : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
    };
    public Trigger trigger = Trigger.OnClick;

    /// <summary>
    /// Grab a reference to the sound.
    /// </summary>
    public SystemSFX.Cue cue;

    /// <summary>
    /// Play the specified sound.
    /// </summary>

    void OnHover(bool isOver)
    {
        if (enabled)
        {
            // Hover enter and hover exit arrive through the same message, and the isOver flag
            // tells which trigger applies.
            if ((isOver && trigger == Trigger.OnMouseOver) ||
                (!isOver && trigger == Trigger.OnMouseOut))
            {
                SubSystem<AudioMgr>.Instance.SFX.Play(cue);
            }
        }
    }

    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if ((isPressed && trigger == Trigger.OnPress) ||
                (!isPressed && trigger == Trigger.OnRelease))
            {
                SubSystem<AudioMgr>.Instance.SFX.Play(cue);
            }
        }
    }

    void OnClick()
    {
        if (enabled)
        {
            if (trigger == Trigger.OnClick) SubSystem<AudioMgr>.Instance.SFX.Play(cue);
        }
    }
}
