/*
 * A boot screen panel whose optional skip button is shown and hidden along with the panel, and is
 * also hidden by OnShowDotsComplete. ActiveUpdate waits 0.5 seconds after start before going past
 * its early return.
 */
using UnityEngine;
using System.Collections;

public class BootScreenWidget : PanelWidget
{
    public ButtonWidget             SkipButton;
    public UILabel                  ProgressLabel;
    public UILabel                  SyncLabel;
    public UISlider                 ProgressBar;
    public UISlider                 SubProgressBar;

    private bool                    mReadyToUpdate  = false;

    protected override void __OnStart()
    {
        base.__OnStart();

        StartCoroutine(DeferredInit());
    }

    IEnumerator DeferredInit()
    {
        yield return new WaitForSeconds(0.5f);

        mReadyToUpdate = true;
    }

    protected override void ActiveUpdate()
    {
        // While the Gameplay state exists and is active, the whole update is skipped, including
        // the base panel update.
        if(State<Gameplay>.Instance.IsValid())
        {
            if(State<Gameplay>.Instance.IsActive)
                return;
        }

        base.ActiveUpdate();


        if(mReadyToUpdate == false)
            return;



    }

    public override void Show()
    {
        base.Show();

        if(SkipButton.IsValid())
        {
            SkipButton.Show();
        }
    }

    public override void Hide(bool instant = false)
    {
        base.Hide(instant);

        if(SkipButton.IsValid())
        {
            SkipButton.Hide();
        }
    }

    /// <summary>
    /// This hides only the skip button; the panel itself stays visible.
    /// </summary>
    void OnShowDotsComplete()
    {
        if(SkipButton.IsValid())
        {
            SkipButton.Hide();
        }
    }

    public void PressSkip()
    {
    }
}
