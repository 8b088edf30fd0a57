/*
 * A partial list-item type for an ItemList of Chart entries, holding UI labels for a chart's
 * title, points and level plus a view button. Its static helper supplies that button's caption
 * from the localized "VIEW_BTN" text.
 */
using UnityEngine;

//================================================================================
// LstChartScoresItm
//================================================================================
public partial class LstChartScoresItm : ItemList<Chart, LstChartScoresItm>.Item
{
	//----------------------------------------------------------------------------
	// GENERAL
	//----------------------------------------------------------------------------
	// UI Elements
	public Label2 LblTitle;
	public Label2 LblPoints;
	public Label2 LblLevel;
	public Btn BtnView;
	
	
	//----------------------------------------------------------------------------
	// HELPERS
	//----------------------------------------------------------------------------
	// UI Text
	private static Label2.GetText viewBtnText;
	
	/// <summary>
	/// Looks the caption up on each call, so it follows the current localization.
	/// </summary>
	private static string GetViewBtnText()
	{
		return Localize.GetText("VIEW_BTN");
	}
}
