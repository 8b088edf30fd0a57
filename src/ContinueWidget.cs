/*
 * A continue-button panel whose colors follow the _canContinue flag. setEventComplete clears the
 * flag and setEventFailed sets it. Each then re-enables the button collider, recolors the button
 * and shows the panel. RefreshButtonColors chooses the active or inactive palette for the button's
 * hover and pressed tints and for each of three sprite groups. It also runs on every unpaused
 * active update.
 */
using System.Collections;
using UnityEngine;

public class ContinueWidget : PanelWidget
{
	#region Widget Interface

	public UILabel CounterLabel;
	public UIButton ContinueButton;						// Continue with Event
	public BoxCollider ContinueButtonCollider;			// Collider to prevent button presses

	public Color ContinueButtonActiveBaseColor;	
	public Color ContinueButtonActiveDarkColor;	
	public Color ContinueButtonActiveLightColor;	

	public Color ContinueButtonInactiveBaseColor;	
	public Color ContinueButtonInactiveDarkColor;	
	public Color ContinueButtonInactiveLightColor;
	
	public UISprite[] ButtonBaseSprites;
	public UISprite[] ButtonLightSprites;
	public UISprite[] ButtonDarkSprites;
	
	// Member Data
	private bool _hasWaited = false;
	private bool _canContinue = false;
	
	protected override void __OnStart()
	{
		base.__OnStart();
		StartCoroutine(prepareOutro());
	}
	
	/// <summary>
	/// Wait for a bit till we allow players
	/// </summary>
	/// <returns>null</returns>
	private IEnumerator prepareOutro()
	{
		yield return new WaitForSeconds(0.1f);
		
		_hasWaited = true;
	}
	
	/// <summary>
	/// Listener for OnDown for the continue button
	/// </summary>
	public void OnContinueButtonPressed()
	{
    }
	
	private void setEventComplete(StateBase state) 
	{
		_canContinue = false;
		RefreshButtonColors();
		
		if (ContinueButtonCollider != null) 
        {
			ContinueButtonCollider.enabled = true; 	
        }
			
		Show();
	}
	
	private void setEventFailed(StateBase state)
	{
		_canContinue = true;
		RefreshButtonColors();
		
		if (ContinueButtonCollider != null) 
        {
			ContinueButtonCollider.enabled = true; 	
        }
			
		Show();
	}

	/// <summary>
	/// Update sprite colors on state changes
	/// </summary>
	protected void RefreshButtonColors()
	{
		if (ContinueButton != null)
		{
			// Hover and pressed both use the base color, so pointing at or pressing the button
			// adds no separate tint beyond the current palette.
			ContinueButton.hover = _canContinue ? ContinueButtonActiveBaseColor : ContinueButtonInactiveBaseColor;
			ContinueButton.pressed = _canContinue ? ContinueButtonActiveBaseColor : ContinueButtonInactiveBaseColor;
		}
		
		// Each sprite array must be assigned before this runs. An empty array is just skipped, and
		// every sprite in a group gets the same color.
		foreach (UISprite sprite in ButtonBaseSprites)
		{
			sprite.color = _canContinue ? ContinueButtonActiveBaseColor : ContinueButtonInactiveBaseColor;
		}
        
		foreach (UISprite sprite in ButtonLightSprites)
		{
			sprite.color = _canContinue ? ContinueButtonActiveLightColor : ContinueButtonInactiveLightColor;
		}
		
		foreach (UISprite sprite in ButtonDarkSprites)
		{
			sprite.color = _canContinue ? ContinueButtonActiveDarkColor : ContinueButtonInactiveDarkColor;
		}
		
	}

	#endregion
	#region Logic

	protected override void ActiveUpdate()
	{
		if (State<Gameplay>.Instance != null && State<Gameplay>.Instance.IsPaused)
        {
			return;
        }
			
		base.ActiveUpdate();
		
		// Recoloring every unpaused frame means the sprite and button colors always match
		// _canContinue, even if something else changes them in between.
		RefreshButtonColors();
	}

	#endregion
}
