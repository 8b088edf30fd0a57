using UnityEngine;

/// <summary>
/// Represents a flag in the flag selector
/// </summary>
public class UIXFlag : MonoBehaviour {
	
	/// <summary>
	/// The sprite to represent the flag
	/// </summary>
	public UISprite 	FlagSprite;
	
	/// <summary>
	/// The sprite to be hidden or shown when the flag is highlighted
	/// </summary>
	public UISprite		HighlightSprite;
	
	public UIButton     Button;

	/// <summary>
	/// The country code that this flag represents
	/// </summary>
	private Country.Code 		m_CountryCode;
	
	/// <summary>
	/// Whether the flag is selected
	/// </summary>
	private bool m_bIsSelected = false;
	
	/// <summary>
	/// Gets the country code that this flag represents
	/// </summary>
	/// <value>
	/// The country code.
	/// </value>
	public Country.Code CountryCode
	{
		get
		{
			return m_CountryCode;
		}
	}
	
	/// <summary>
	/// Determines whether the flag is selected.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this flag is selected; otherwise, <c>false</c>.
	/// </returns>
	public bool IsSelected()
	{
		return m_bIsSelected;
	}
	
	/// <summary>
	/// Sets the selected state of the flag
	/// </summary>
	/// <param name='bSelected'>
	/// If set to <c>true</c> is selected.
	/// </param>
	public void SetSelect( bool bSelected )
	{
		// The selection is stored even when there is no highlight sprite, so IsSelected stays
		// accurate.
		m_bIsSelected = bSelected;
		if( HighlightSprite.NotNull () )
		{
			// Show or hide the highlight sprite
			HighlightSprite.enabled = bSelected;
		}
	}
	
	/// <summary>
	/// Sets the country code that this flag represents
	/// </summary>
	/// <param name='code'>
	/// The desired country code.
	/// </param>
	public void SetCountry( Country.Code code )
	{
		m_CountryCode = code;		
	}  
	
	public void Refresh()
	{		
		Refresh (m_CountryCode);
	}
	
	
   /// <summary>
   /// NGUI sends this on click. It forwards the flag to SelectFlag on any ancestor, and having no
   /// receiver is not an error.
   /// </summary>
   void OnClick()
	{
		SendMessageUpwards("SelectFlag", this, SendMessageOptions.DontRequireReceiver);  	
	}

	public void Refresh(Country.Code code)
	{
		// The code is stored before the sprite check, so CountryCode updates even when FlagSprite
		// is missing.
		m_CountryCode = code;
		
		if (FlagSprite.Null()) return;

		// D3 pads the numeric code to at least three digits, so code 7 gives "RRUI-2D_Flag_007"
		// and code 45 gives "RRUI-2D_Flag_045".
		string flagSpriteName = string.Format("RRUI-2D_Flag_{0}", ((int)code).ToString("D3"));

		// All three button states use the flag sprite so the flag image does not change on hover
		// or press.
		if(Button.NotNull())
		{
			Button.normalSprite = flagSpriteName;
			Button.hoverSprite = flagSpriteName;
			Button.pressedSprite = flagSpriteName;
		}


		this.FlagSprite.spriteName = flagSpriteName;
	}
	
	/// <summary>
	/// The region is first mapped to a country code, then refreshed like any other code.
	/// </summary>
	public void Refresh(Location.Region region)
	{
		Refresh(Country.LookUpCountryCode(region));
	}
}
