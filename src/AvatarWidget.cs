/*
 * Shows the signed-in user's name, level, avatar, country flag and an animated XP bar, and hides
 * itself for guest accounts. __OnStart starts a 0.1 second delay, and after it ActiveUpdate calls
 * RefreshDisplay every frame. Show animates from the last displayed level, while ShowInstant snaps
 * straight to the current one. The label and bar follow mInitialLevel, which catches up with
 * mFinalLevel only once the bar has filled, so a level-up appears as a fill, a reset and a sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarWidget : PanelWidget
{
    public UILabel              LevelLabel;
    public UILabel              NameLabel;
    public UITexture            AvatarTexture;
    public UISprite             LevelFrameSprite;
    public UISprite             NameFrameSprite;
    public int                  LevelFrameBaseWidth = 10;
    public int                  NameFrameBaseWidth = 10;
    public UISprite             FlagSprite;
    public UISlider             XPBarSlider;

    private float               mXPBarFill      = 0.0f;
    private float               mXPBarToFill    = 0.0f;
    /// <summary>
    /// These are the displayed level and the account's current level; they differ only while a
    /// level-up is being animated.
    /// </summary>
    private uint                mInitialLevel   = 0;
    private uint                mFinalLevel     = 0;
    /// <summary>
    /// This is set by DeferredInit, and ActiveUpdate does nothing until then.
    /// </summary>
    private bool                mReadyToUpdate  = false;

    protected override void __OnStart()
    {
        base.__OnStart();

        Coroutine update = StartCoroutine(DeferredInit());
    }

    /// <summary>
    /// Zeroing the levels makes the next non-instant refresh show level 0 until the bar fills, then
    /// jump to the current level.
    /// </summary>
    public void Reset()
    {
        mXPBarFill    = 0.0f;
        mXPBarToFill  = 0.0f;
        mInitialLevel = 0;
        mFinalLevel   = 0;
    }

    public void ShowInstant()
    {
        if(SubSystem<UserAccountMgr>.Instance.IsGuest)
            return;

        RefreshDisplay(true);
        base.Show();
    }

    public override void Show()
    {
        if(SubSystem<UserAccountMgr>.Instance.IsGuest)
            return;
        
        RefreshDisplay();
        base.Show();
    }

    IEnumerator DeferredInit()
    {
        yield return new WaitForSeconds(0.1f);

        mReadyToUpdate = true;
    }

    protected void RefreshDisplay(bool instant = false)
    {
        // Instant mode makes the displayed level equal the current one, so the level-up branch
        // below is skipped and the bar jumps to its target.
        if(instant)
        {
            mInitialLevel = SubSystem<UserAccountMgr>.Instance.Level;
        }

        mFinalLevel = SubSystem<UserAccountMgr>.Instance.Level;

        if(NameLabel.NotNull())
        {
            NameLabel.text = SubSystem<UserAccountMgr>.Instance.Username;
        }

        if(LevelLabel.NotNull())
        {
            LevelLabel.text = "LEVEL "+mInitialLevel;
        }

        if(AvatarTexture.NotNull())
        {
            if(AvatarTexture.mainTexture != SubSystem<UserAccountMgr>.Instance.Avatar)
            {
                AvatarTexture.mainTexture = SubSystem<UserAccountMgr>.Instance.Avatar;
            }
        }

        // Flag sprite names use a three-digit zero-padded code: 7 gives the suffix 007, 42 gives
        // 042 and 150 gives 150.
        string flagName = "RRUI-2D_Flag_";
        int nation = (int)SubSystem<UserAccountMgr>.Instance.CountryCode;
        if(nation < 100)
        {
            flagName += "0";
        }
        if(nation < 10)
        {
            flagName += "0";
        }
        flagName += nation.ToString();
        FlagSprite.spriteName = flagName;

        // The XP needed is (displayed level + 1) squared. At level 3 the target is Experience/16,
        // so 8 XP shows half full, and Clamp01 caps the target at 1.
        uint level = mInitialLevel + 1;
        float maxXP = level * level;
        if(maxXP > 0)
        {
            mXPBarToFill = Mathf.Clamp01(SubSystem<UserAccountMgr>.Instance.Experience / maxXP);
        }
        else
        {
            mXPBarToFill = 0.0f;
        }

        // The bar grows by half a unit per second, so filling an empty bar completely takes two
        // seconds of frames.
        mXPBarFill += Time.deltaTime * 1.0f / 2.0f;
        if(mXPBarFill >= mXPBarToFill || instant)
        {
            // Once the bar reaches its target, a pending level change is applied: the label jumps,
            // the bar restarts empty and sounds play unless instant. Otherwise the fill is pinned
            // to the target.
            if (mInitialLevel != mFinalLevel)
            {
                mInitialLevel = mFinalLevel;
                mXPBarFill = 0.0f;
                if( instant == false )
                {
                    SubSystem<AudioMgr>.Instance.SFX.LevelUp.Play();
                    SubSystem<AudioMgr>.Instance.Announcer.LevelUp.Play();
                }
            }
            else
            {
                mXPBarFill = mXPBarToFill;
            }
        }

        if(XPBarSlider.IsValid())
        {
            XPBarSlider.value = mXPBarFill;
        }
    }

    protected override void ActiveUpdate()
    {
        base.ActiveUpdate();

        if(mReadyToUpdate == false)
            return;

        if(SubSystem<UserAccountMgr>.Instance.IsGuest)
        {
            Hide();
        }
        else
        {
            RefreshDisplay();
        }

        // Each frame is sized to fit its label: the sprite's minimum width, plus the base margin,
        // plus the label's current width.
        if(LevelFrameSprite.IsValid())
        {
            LevelFrameSprite.width = LevelFrameSprite.minWidth + LevelFrameBaseWidth + (LevelLabel.IsValid() ? LevelLabel.width : 0);
        }
        if(NameFrameSprite.IsValid())
        {
            NameFrameSprite.width = NameFrameSprite.minWidth + NameFrameBaseWidth + (NameLabel.IsValid() ? NameLabel.width : 0);
        }
    }
}
