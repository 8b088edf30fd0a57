/*
 * Builds the volume settings screen: three sliders for music, sound effects and announcer volume,
 * their description labels, and a button that restores the defaults. Each slider reads and writes
 * AudioMgr's stored volume setting through one of the properties below, so every value it writes
 * is clamped to 0..1. All three sliders share the same press and drag-end handlers, which play
 * feedback sounds only while this state is active. The widgets are null until Init runs.
 */
using UnityEngine;

public class Settings_Volume : State<Settings_Volume>
{
    public SliderWidget SldrMusicVolume;
    public SliderWidget SldrSFXVolume;
    public SliderWidget SldrAnnouncerVolume;
    public Label2 LblMusicVolumeDesc;
    public Label2 LblSFXVolumeDesc;
    public Label2 LblAnnouncerVolumeDesc;
    public Btn BtnDefaults;

    public override void Init(StateMachine sm)
	{
        base.Init(sm);
        // The getter and setter lambdas go through the MusicVolume property rather than AudioMgr
        // directly, so slider writes are clamped. The next two lambdas give the slider's range as
        // 0 to 1. Each label lambda calls Localize.GetText when the label asks for its text, not
        // once here.
        SldrMusicVolume = new SliderWidget(new Label2(() => Localize.GetText("SETTINGS_MUSIC_VOL_LBL")),
            () => MusicVolume,
            (float value) => MusicVolume = value,
            () => 0.0f,
            () => 1.0f,
            () => 101,
            new Btn.BtnPressEvent(OnVolumeButtonPress),
            new SliderWidget.SldrDragEndedEvent(OnVolumeSliderDragEnd));

        SldrSFXVolume = new SliderWidget(new Label2(() => Localize.GetText("SETTINGS_SFX_VOL_LBL")),
            () => SfxVolume,
            (float value) => SfxVolume = value,
            () => 0.0f,
            () => 1.0f,
            () => 101,
            new Btn.BtnPressEvent(OnVolumeButtonPress),
            new SliderWidget.SldrDragEndedEvent(OnVolumeSliderDragEnd));

        SldrAnnouncerVolume = new SliderWidget(new Label2(() => Localize.GetText("SETTINGS_ANNOUNCER_VOL_LBL")),
            () => AnnouncerVolume,
            (float value) => AnnouncerVolume = value,
            () => 0.0f,
            () => 1.0f,
            () => 101,
            new Btn.BtnPressEvent(OnVolumeButtonPress),
            new SliderWidget.SldrDragEndedEvent(OnVolumeSliderDragEnd));

        LblMusicVolumeDesc = new Label2(() => Localize.GetText("SETTINGS_MUSIC_VOL_DESC"));
        LblSFXVolumeDesc = new Label2(() => Localize.GetText("SETTINGS_SFX_VOL_DESC"));
        LblAnnouncerVolumeDesc = new Label2(() => Localize.GetText("SETTINGS_ANNOUNCER_VOL_DESC"));
        BtnDefaults = new Btn(new Label2(() => Localize.GetText("DEFAULTS_BTN")),
            new Btn.BtnPressEvent(OnDefaultButtonPress));
    }

    void OnVolumeButtonPress(Btn rp)
    {
        // The sliders share this handler, so the IsActive check applies to all three and keeps the
        // press sound silent while another state is active.
        if (IsActive)
        {
            AudioMgr.Instance.SFX.OperatorMenuSliderPressed.Play();
        }
    }
    
    void OnVolumeSliderDragEnd(SliderWidget sldr)
    {
        if (IsActive)
        {
            AudioMgr.Instance.SFX.OperatorMenuSliderReleased.Play();
        }
    }
    
    /// <summary>
    /// Writes are clamped with Mathf.Clamp01, so 1.3 is stored as 1.0 and -0.2 as 0.0. Reads return
    /// whatever AudioMgr currently holds.
    /// </summary>
    protected float MusicVolume
    {
        set
        {
            AudioMgr.Instance.MusicVolumeSetting = Mathf.Clamp01(value);
        }

        get
        {
            return AudioMgr.Instance.MusicVolumeSetting;
        }
    }
    
    protected float SfxVolume
    {
        set
        {
            AudioMgr.Instance.SfxVolumeSetting = Mathf.Clamp01(value);
        }
        
        get
        {
            return AudioMgr.Instance.SfxVolumeSetting;
        }
    }

    protected float AnnouncerVolume
    {
        set
        {
            AudioMgr.Instance.AnnouncerVolumeSetting = Mathf.Clamp01(value);
        }
        
        get
        {
            return AudioMgr.Instance.AnnouncerVolumeSetting;
        }
    }
    
    /// <summary>
    /// The defaults are assigned through the properties, so they are clamped too. Unlike the slider
    /// handlers, this plays its sound without checking IsActive.
    /// </summary>
    void OnDefaultButtonPress(Btn rp)
    {
        // Play sound effect feedback
        AudioMgr.Instance.SFX.Yes.Play();

        // Reset the volumes
        MusicVolume = AudioMgr.Instance.DefaultMusicVolume;
        SfxVolume = AudioMgr.Instance.DefaultSFXVolume;
        AnnouncerVolume = AudioMgr.Instance.DefaultAnnouncerVolume;
    }
}
