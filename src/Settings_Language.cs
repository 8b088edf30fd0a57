/*
 * Builds a language picker of ten toggles, one per language, gathered in a single TglGroup. Init
 * gives each Toggle a label getter that looks up a localized language name and a select handler.
 * When a toggle reports true, its handler calls ApplyLanguage, which stores the choice as the
 * integer "language" preference and loads that language's file. GetSelectedToggle reads the same
 * preference back. The group uses it as its selection callback, and EnterState uses it to sync the
 * group, so the highlighted toggle follows the stored value.
 */
using UnityEngine;

public class Settings_Language : State<Settings_Language>
{
    public Label2 LblTitle;
    public Label2 LblDesc;
    public Toggle TglEnglish;
    public Toggle TglSpanish;
    public Toggle TglFrench;
    public Toggle TglItalian;
    public Toggle TglGerman;
    public Toggle TglRussian;
    public Toggle TglPortuguese;
    public Toggle TglJapanese;
    public Toggle TglKorean;
    public Toggle TglChinese;
    public TglGroup TglGroupLanguages;

    public Settings_Language() { }

	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);

        // Re-selecting on every entry makes the screen show the stored preference, even if that
        // value changed since the state was last shown.
        TglGroupLanguages.SetSelected(GetSelectedToggle());
	}

	public override void Init(StateMachine sm)
	{
		base.Init(sm);

		LblTitle = new Label2(GetTitleText);
        LblDesc = new Label2(GetDescText);

        TglEnglish = new Toggle(new Label2(GetEnglishText), null, SelectEnglish);
        TglSpanish = new Toggle(new Label2(GetSpanishText), null, SelectSpanish);
        TglFrench = new Toggle(new Label2(GetFrenchText), null, SelectFrench);
        TglItalian = new Toggle(new Label2(GetItalianText), null, SelectItalian);
        TglGerman = new Toggle(new Label2(GetGermanText), null, SelectGerman);
        TglRussian = new Toggle(new Label2(GetRussianText), null, SelectRussian);
        TglPortuguese = new Toggle(new Label2(GetPortugueseText), null, SelectPortuguese);
        TglJapanese = new Toggle(new Label2(GetJapaneseText), null, SelectJapanese);
        TglKorean = new Toggle(new Label2(GetKoreanText), null, SelectKorean);
        TglChinese = new Toggle(new Label2(GetChineseText), null, SelectChinese);

        // GetSelectedToggle is passed as the group's selection callback, which ties the group to
        // the stored preference. All ten toggles are created above this line, so none of the array
        // entries is null. Moving this line above them would put nulls in the group.
        TglGroupLanguages = new TglGroup(new Toggle[] { TglEnglish, TglSpanish, TglFrench, TglItalian, TglGerman, TglRussian, TglPortuguese, TglJapanese, TglKorean, TglChinese }, GetSelectedToggle);
    }

    /// <summary>
    /// Maps the stored preference to its toggle. GetInt is called with default 0, so when no value
    /// is stored, the cast gives the Languages member whose value is 0. Any integer that none of
    /// the cases match, such as an out-of-range value, falls through to TglEnglish.
    /// </summary>
    Toggle GetSelectedToggle()
    {
        Languages lang = (Languages)SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.Prefs, "language", (int)0, true);
        switch (lang)
        {
            case Languages.English:     return TglEnglish;
            case Languages.Spanish:     return TglSpanish;
            case Languages.French:      return TglFrench;
            case Languages.Italian:     return TglItalian;
            case Languages.German:      return TglGerman;
            case Languages.Russian:     return TglRussian;
            case Languages.Portuguese:  return TglPortuguese;
            case Languages.Japanese:    return TglJapanese;
            case Languages.Korean:      return TglKorean;
            case Languages.Chinese:     return TglChinese;
        }
        return TglEnglish;
    }

    /// <summary>
    /// Plays the option-change sound only when lang differs from the stored value, so picking
    /// French while French is stored stays silent. The store and LoadLanguageFile still run in that
    /// case, which means choosing the current language reloads its file. The current value is read
    /// before SetInt overwrites it; swapping those steps would stop the sound from ever playing.
    /// </summary>
    protected void ApplyLanguage(Languages lang)
    {
        Languages curr = (Languages)SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.Prefs, "language", (int)0, true);
        if (lang != curr) 
        { 
            SubSystem<AudioMgr>.Instance.SFX.GenericOptionChange.Play(); 
        }

        SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.Prefs, "language", (int)lang, true);
        Localize.LoadLanguageFile(lang);
    }

    static string GetTitleText()
    {
        string returnValue = Localize.GetText("LANGUAGE_SETTINGS_TITLE");

        return returnValue;
    }

    static string GetDescText()
    {
        string returnValue = Localize.GetText("LANGUAGE_SETTINGS_DESC");

        return returnValue;
    }

    static string GetEnglishText()
    {
        string returnValue = Localize.GetText("ENGLISH");

        return returnValue;
    }

    /// <summary>
    /// Each select handler acts only on true, so a false value, such as the toggle being
    /// deselected, applies nothing. The incoming value is returned unchanged as the toggle's
    /// result.
    /// </summary>
    bool SelectEnglish(bool value)
    {
        if (value)
        { ApplyLanguage(Languages.English); }
        return value;
    }

    static string GetSpanishText()
    {
        string returnValue = Localize.GetText("SPANISH");

        return returnValue;
    }

    bool SelectSpanish(bool value)
    {
        if (value)
        { ApplyLanguage(Languages.Spanish); }
        return value;
    }

    static string GetFrenchText()
    {
        string returnValue = Localize.GetText("FRENCH");

        return returnValue;
    }

    bool SelectFrench(bool value)
    {
        if (value)
        { ApplyLanguage(Languages.French); }
        return value;
    }

    static string GetItalianText()
    {
        string returnValue = Localize.GetText("ITALIAN");

        return returnValue;
    }

    bool SelectItalian(bool value)
    {
        if (value)
        { ApplyLanguage(Languages.Italian); }
        return value;
    }

    static string GetGermanText()
    {
        string returnValue = Localize.GetText("GERMAN");

        return returnValue;
    }

    bool SelectGerman(bool value)
    {
        if (value)
        { ApplyLanguage(Languages.German); }
        return value;
    }

    static string GetRussianText()
    {
        string returnValue = Localize.GetText("RUSSIAN");

        return returnValue;
    }

    bool SelectRussian(bool value)
    {
        if (value)
        { ApplyLanguage(Languages.Russian); }
        return value;
    }

    static string GetPortugueseText()
    {
        string returnValue = Localize.GetText("PORTUGUESE");

        return returnValue;
    }

    bool SelectPortuguese(bool value)
    {
        if (value)
        { ApplyLanguage(Languages.Portuguese); }
        return value;
    }

    static string GetJapaneseText()
    {
        string returnValue = Localize.GetText("JAPANESE");

        return returnValue;
    }

    bool SelectJapanese(bool value)
    {
        if (value)
        { ApplyLanguage(Languages.Japanese); }
        return value;
    }

    static string GetKoreanText()
    {
        string returnValue = Localize.GetText("KOREAN");

        return returnValue;
    }

    bool SelectKorean(bool value)
    {
        if (value)
        { ApplyLanguage(Languages.Korean); }
        return value;
    }

    static string GetChineseText()
    {
        string returnValue = Localize.GetText("CHINESE");

        return returnValue;
    }

    bool SelectChinese(bool value)
    {
        if (value)
        { ApplyLanguage(Languages.Chinese); }
        return value;
    }
}
