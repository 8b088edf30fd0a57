public partial class LstAwardCollectionItm : ItemList<AwardCollection, LstAwardCollectionItm>.Item
{
    #region Interface

    /// <summary>
    /// Row item for one AwardCollection, with header labels, a progress slider, a buy button and a
    /// nested award list.
    /// </summary>
    public Label2 LblTitle;
    public Label2 LblDetails;
    public Label2 LblLevel;
    public Label2 LblAwardNameColumn;
    public Label2 LblConditionsColumn;
    public Label2 LblRequirementColumn;
    public Label2 LblStatusColumn;
    public Btn BtnBuy;
    public SliderWidget SldrProgress;
    public ItemList LstAwards;

    #endregion

    #region Overrides
    
    #endregion

    #region Callbacks

    private float GetProgress()
    {
        return 0f;
    }

    /// <summary>
    /// Ignores the incoming slider value and returns CalcProgressRatio(), so the slider shows the
    /// computed ratio instead of user input.
    /// </summary>
    private float SldrProgress_ValueChanged(float value)
    {
        return CalcProgressRatio();
    }

    private void BtnBuy_Pressed(Btn pressed)
    {
    }

    /// <summary>
    /// The four static getters return localized column header text that is the same for every row.
    /// </summary>
    private static string LblAwardNameColumn_GetText()
    {
        return Localize.GetText("AWARDS_COLLECTION_AWARD_TITLE_LBL");
    }

    private static string LblConditionsColumn_GetText()
    {
        return Localize.GetText("AWARDS_COLLECTION_AWARD_DESC_LBL");
    }

    private static string LblRequirementColumn_GetText()
    {
        return Localize.GetText("AWARDS_COLLECTION_AWARD_REQUIREMENTS_LBL");
    }

    private static string LblStatusColumn_GetText()
    {
        return Localize.GetText("AWARDS_COLLECTION_AWARD_STATUS_LBL");
    }
    #endregion
}
