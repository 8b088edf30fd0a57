/*
 * A panel that enables its collider when shown and disables it when hidden, so a hidden button
 * stops receiving clicks; if no collider is assigned, that step is skipped.
 */
using UnityEngine;

public class ButtonWidget : PanelWidget
{
    public UIButton             Button;
    public Collider             Collider;

    public override void Show()
    {
        base.Show();

        if(Collider.IsValid())
        {
            Collider.enabled = true;
        }
    }

    public override void Hide(bool instant = false)
    {
        base.Hide(instant);

        if(Collider.IsValid())
        {
            Collider.enabled = false;
        }
    }
}
