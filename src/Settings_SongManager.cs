/*
 * Provides the song manager screen: two On/Off toggle groups for international and mature content,
 * buttons to enable all songs or restore defaults, and a list with one LstSongItm row per song
 * from GetSongs. Each toggle pairs a getter and a setter that read and write a flag on LibraryMgr.
 * Every setter writes its flag, refreshes the list and returns its getter's fresh result, so the
 * toggle shows what LibraryMgr holds. Toggle sounds play only when the value actually changes
 * while the screen IsActive. Enable All plays its sound unconditionally. Each row changes its
 * song's IsDisabled flag and draws its own labels and toggle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class LstSongItm : ItemList<Song, LstSongItm>.Item
{
	public Label2 LblTitle;
    public Label2 LblArtist;
    public Toggle TglEnabled;

    public Label2 LblSongStatus;
    public Label2 LblInstallStatus;

    /// <summary>
    /// Status text served by GetSongStatus and GetSongDlInstallStatus. It starts empty, so those
    /// labels show nothing until a value is assigned.
    /// </summary>
    string songStatus = string.Empty;
    string songDlInstallStatus = string.Empty;

    /// <summary>
    /// Does nothing unless Game.ObjectGuard.ihy accepts song and song.IsDisabled differs from
    /// isEnabled, so a repeat call with the same value plays no sound and skips Refresh. The toggle
    /// sound plays only while the song manager screen IsActive. The return value is song.IsDisabled
    /// as read after any update.
    /// </summary>
    bool SetSongEnabled(Song song, bool isEnabled)
    {
        if (Game.ObjectGuard.ihy(song, Game.ObjectRefHolder.Object))
        {
            if (song.IsDisabled != isEnabled)
            {
                if (Settings_SongManager.Instance.IsActive)
                {
                    if (isEnabled)
                    {
                        SubSystem<AudioMgr>.Instance.SFX.ToggleOn.Play();
                    }
                    else
                    {
                        SubSystem<AudioMgr>.Instance.SFX.ToggleOff.Play();
                    }
                }

                song.IsDisabled = isEnabled;

                // MarkSomethingWasEnabled runs only for a false argument, that is, right after
                // IsDisabled has been set to false.
                if (!isEnabled)
                { Settings.Instance.MarkSomethingWasEnabled(); }

                Refresh();
            }
        }
        return song.IsDisabled;
    }

    /// <summary>
    /// Fills three placeholders: {1} gets songCnt minus installCnt, {2} gets songCnt, and {3} gets
    /// the size in mebibytes (bytes / 1048576) to two decimals. For example, "{1}/{2} ({3} MB)"
    /// with songCnt 5, installCnt 2 and totalSizeBytes 3145728 gives "3/5 (3.00 MB)". installCnt
    /// must not exceed songCnt, because the uint subtraction would otherwise wrap to a huge number.
    /// N2 formats with the current culture, so the separators vary by locale.
    /// </summary>
    string GetLinkStatus(string input, uint songCnt, uint installCnt, long totalSizeBytes)
    {
        string output = input.Replace("{1}", (songCnt - installCnt).ToString());
        output = output.Replace("{2}", songCnt.ToString());
        output = output.Replace("{3}", (((float)totalSizeBytes) / 1048576f).ToString("N2"));
        return output;
    }

    static string Get_EnableLbl()
    {
        string returnValue = Localize.GetText("ENABLE_LBL");
        return returnValue;
    }

    string GetSongStatus()
    { return songStatus; }

    string GetSongDlInstallStatus()
    { return songDlInstallStatus; }

    /// <summary>
    /// Draws the row's title, artist and enable toggle side by side inside one GUILayout horizontal
    /// group. BeginHorizontal and EndHorizontal must stay paired, or Unity's layout for the
    /// surrounding GUI breaks.
    /// </summary>
    protected override void OnRelease()
	{
		base.OnRelease();

        GUILayout.BeginHorizontal(new GUILayoutOption[0]);

        LblTitle.DrawInspector();
        LblArtist.DrawInspector();
        TglEnabled.DrawInspector();
        
        GUILayout.EndHorizontal();
	}
}

public class Settings_SongManager : State<Settings_SongManager>
{
    public Label2 LblInternationalContentTitle;
    public Label2 LblInternationalContentDesc;
    public Toggle TglInternationalContentOn;
    public Toggle TglInternationalContentOff;
    public TglGroup TglGroupInternationalontent;

    public Label2 LblMatureContentTitle;
    public Label2 LblMatureContentDesc;
    public Toggle TglMatureContentOn;
    public Toggle TglMatureContentOff;
    public TglGroup TglGroupMatureContent;

    public Btn BtnEnableAll;
    public ItemList<Song, LstSongItm> LstAvaliableSongs;
    public Btn BtnDefaults;

    public Settings_SongManager() { }

    public override void Init(StateMachine sm)
    {
        base.Init(sm);

        LblInternationalContentTitle = new Label2(GetInternationalContentTitleText);
        LblInternationalContentDesc = new Label2(GetInternationalContentDescText);

        // Each toggle takes a label, a getter and a setter. The group's last argument names its
        // default toggle: Off for international content and On for mature content, as returned by
        // GetInternationalDefaultToggle and GetMatureDefaultToggle.
        TglInternationalContentOn = new Toggle(new Label2(GetInternationalOnText), GetInternationalContentOn, SetInternationalContentOn);
        TglInternationalContentOff = new Toggle(new Label2(GetInternationalOffText), GetInternationalContentOff, SetInternationalContentOff);
        TglGroupInternationalontent = new TglGroup(new Toggle[] { TglInternationalContentOn, TglInternationalContentOff }, GetInternationalDefaultToggle);

        LblMatureContentTitle = new Label2(GetMatureContentTitleText);
        LblMatureContentDesc = new Label2(GetMatureContentDescText);
        TglMatureContentOn = new Toggle(new Label2(GetMatureOnText), GetMatureContentOn, SetMatureContentOn);
        TglMatureContentOff = new Toggle(new Label2(GetMatureOffText), GetMatureContentOff, SetMatureContentOff);
        TglGroupMatureContent = new TglGroup(new Toggle[] { TglMatureContentOn, TglMatureContentOff }, GetMatureDefaultToggle);

        BtnEnableAll = new Btn(new Label2(GetEnableAllText), OnEnableAllPressed);
        // The list pulls its items from GetSongs. It is created after the toggles, which is why
        // RefreshSongList checks it for null.
        LstAvaliableSongs = new ItemList<Song, LstSongItm>(GetSongs, null);
        BtnDefaults = new Btn(new Label2(GetDefaultsText), OnDefaultsPressed);
    }

    /// <summary>
    /// The null check lets a setter run before Init has created the list without throwing.
    /// </summary>
    void RefreshSongList()
    {
        if (LstAvaliableSongs != null)
        { LstAvaliableSongs.Refresh(); }
    }

    void OnEnableAllPressed(Btn btn)
    {
        SubSystem<AudioMgr>.Instance.SFX.Yes.Play();

        SubSystem<LibraryMgr>.Instance.EnableAllSongs = true;

        RefreshSongList();
    }

    /// <summary>
    /// Unlike OnEnableAllPressed, this confirmation sound plays only while IsActive. The reset and
    /// the refresh happen either way.
    /// </summary>
    void OnDefaultsPressed(Btn btn)
    {
        if (IsActive)
        {
            SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
        }

        SubSystem<LibraryMgr>.Instance.DefaultSongManager();
        RefreshSongList();
    }

    /// <summary>
    /// Calls MarkSomethingWasEnabled on every read, including the read SetMatureContentOn makes for
    /// its return value.
    /// </summary>
    bool GetMatureContentOn()
    {
        Settings.Instance.MarkSomethingWasEnabled();
        return SubSystem<LibraryMgr>.Instance.MatureContentAllowed;
    }

    /// <summary>
    /// The sound plays only when switching on from a disallowed state while IsActive. The flag is
    /// written and the list refreshed even when nothing changes. Passing false clears
    /// MatureContentAllowed, just as SetMatureContentOff(true) does.
    /// </summary>
    bool SetMatureContentOn(bool value)
    {
        if (value && IsActive)
        {
            if (!SubSystem<LibraryMgr>.Instance.MatureContentAllowed)
            {
                SubSystem<AudioMgr>.Instance.SFX.GenericOptionChange.Play();
            }
        }

        SubSystem<LibraryMgr>.Instance.MatureContentAllowed = value;
        RefreshSongList();
        return GetMatureContentOn();
    }

    bool GetMatureContentOff()
    {
        return (!SubSystem<LibraryMgr>.Instance.MatureContentAllowed);
    }

    /// <summary>
    /// Writes the inverse of value, so true disallows mature content. The sound condition mirrors
    /// SetMatureContentOn.
    /// </summary>
    bool SetMatureContentOff(bool value)
    {
        if (value && IsActive)
        {
            if (SubSystem<LibraryMgr>.Instance.MatureContentAllowed)
            {
                SubSystem<AudioMgr>.Instance.SFX.GenericOptionChange.Play();
            }
        }

        SubSystem<LibraryMgr>.Instance.MatureContentAllowed = !value;
        RefreshSongList();
        return GetMatureContentOff();
    }

    bool GetInternationalContentOn()
    {
        return SubSystem<LibraryMgr>.Instance.InternationalContentAllowed;
    }

    bool SetInternationalContentOn(bool value)
    {
        if (value)
        {
            if (IsActive && !SubSystem<LibraryMgr>.Instance.InternationalContentAllowed)
            {
                SubSystem<AudioMgr>.Instance.SFX.GenericOptionChange.Play();
            }
        }

        SubSystem<LibraryMgr>.Instance.InternationalContentAllowed = value;
        RefreshSongList();
        return GetInternationalContentOn();
    }

    bool GetInternationalContentOff()
    {
        return (!SubSystem<LibraryMgr>.Instance.InternationalContentAllowed);
    }

    /// <summary>
    /// Uses the same inversion for international content: true clears InternationalContentAllowed,
    /// false sets it, and the list refreshes in both cases.
    /// </summary>
    bool SetInternationalContentOff(bool value)
    {
        if(value)
        {
            if (IsActive)
            {
                if (SubSystem<LibraryMgr>.Instance.InternationalContentAllowed)
                {
                    SubSystem<AudioMgr>.Instance.SFX.GenericOptionChange.Play();
                }
            }
        }
        SubSystem<LibraryMgr>.Instance.InternationalContentAllowed = (!value);
        RefreshSongList();
        return GetInternationalContentOff();
    }

    /// <summary>
    /// Returns the list held by LibraryMgr directly, so the song list shows songs in the order
    /// LibraryMgr keeps.
    /// </summary>
    System.Collections.Generic.List<Song> GetSongs()
    {
        return SubSystem<LibraryMgr>.Instance.SortedNonTutorialSongs;
    }

    static string GetInternationalContentTitleText()
    {
        string returnValue = Localize.GetText("INTERNATIONAL_CONTENT_LBL");

        return returnValue;
    }

    static string GetInternationalContentDescText()
    {
        string returnValue = Localize.GetText("INTERNATIONAL_CONTENT_DESC");

        return returnValue;
    }

    /// <summary>
    /// These On/Off labels share the keys ON_BTN and OFF_BTN with the mature content toggles.
    /// </summary>
    static string GetInternationalOnText()
    {
        string returnValue = Localize.GetText("ON_BTN");

        return returnValue;
    }

    static string GetInternationalOffText()
    {
        string returnValue = Localize.GetText("OFF_BTN");

        return returnValue;
    }

    Toggle GetInternationalDefaultToggle()
    {
        return TglInternationalContentOff;
    }

    static string GetMatureContentTitleText()
    {
        string returnValue = Localize.GetText("MATURE_CONTENT_LBL");

        return returnValue;
    }

    static string GetMatureContentDescText()
    {
        string returnValue = Localize.GetText("MATURE_CONTENT_DESC");

        return returnValue;
    }

    static string GetMatureOnText()
    {
        string returnValue = Localize.GetText("ON_BTN");

        return returnValue;
    }

    static string GetMatureOffText()
    {
        string returnValue = Localize.GetText("OFF_BTN");

        return returnValue;
    }

    Toggle GetMatureDefaultToggle()
    {
        return TglMatureContentOn;
    }

    static string GetEnableAllText()
    {
        string returnValue = Localize.GetText("ENABLE_ALL_SONGS_BTN");

        return returnValue;
    }

    static string GetDefaultsText()
    {
        string returnValue = Localize.GetText("DEFAULTS_BTN");

        return returnValue;
    }
}
