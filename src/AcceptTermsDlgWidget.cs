/*
 * A terms-of-use dialog panel that keeps its accept button disabled until the verify toggle is
 * checked. Show resets the button, toggle and scroll bar to their starting state. After that, each
 * unpaused active update copies the toggle's value onto the button's enabled state. Pressing
 * accept disables the button again.
 */
using System.Collections;
using UnityEngine;

public class AcceptTermsDlgWidget : PanelWidget
{
	#region Widget Interface

	public UILabel TitleLabel;
	public UILabel SubTitleLabel;
	public UILabel TermsTextLabel;
	public UIButton AcceptButton;
	public UILabel AcceptButtonLabel;
	public UILabel VerifyHeaderLabel;
	public UIToggle VerifyToggle;
	public UILabel VerifyMessageLabel;
	public UIScrollBar ScollBar;
	private bool _hasWaited = false;

	protected override void __OnStart()
	{
		base.__OnStart();
		StartCoroutine(prepareOutro());
	}

	/// <summary>
	/// Wait for a bit
	/// </summary>
	/// <returns>null</returns>
	private IEnumerator prepareOutro()
	{
		yield return new WaitForSeconds(0.5f);

		_hasWaited = true;
	}

	public override void Show()
	{
		// The reset runs only when the panel is not already visible, so calling Show again keeps
		// the user's toggle and scroll position.
		if(Showing == false)
		{
			SetAcceptEnabled(false);

			if(VerifyToggle != null)
				VerifyToggle.value = false;

			if(ScollBar)
			{
				ScollBar.value = 0.0f;
			}
		}

		base.Show();
	}

	public void OnAcceptPressed()
	{
		SetAcceptEnabled(false);
	}

	public void OnClosePressed()
	{
	}

	#endregion
	#region Logic

	protected override void ActiveUpdate()
	{
		// While gameplay is paused, both the base update and the toggle sync are skipped, so the
		// button's enabled state stays frozen.
		if(State<Gameplay>.Instance != null && State<Gameplay>.Instance.IsPaused) return;

		base.ActiveUpdate();


		// Update can only be pressed once verified and turn accept button
		if(Showing && VerifyToggle != null)
			SetAcceptEnabled(VerifyToggle.value);
	}

	protected void SetAcceptEnabled(bool isVerified)
	{
		if (AcceptButton != null)
           AcceptButton.isEnabled = isVerified;
	}

	#endregion
}
