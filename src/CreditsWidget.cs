using System.Collections;
using UnityEngine;

public class CreditsWidget : PanelWidget
{
	#region Widget Interface
	
	public UILabel TextLbl;                                     // Display the current word list
	
	/// <summary>
	/// All three times are in seconds.
	/// </summary>
	public float AutoHideTime = 4.0f;                           // How long to keep the word list on screen (s)
	public float PlayingAutoHideTime = 0.25f;                   // How long to keep the widget around when playing 
	public float SwapLableTime = 0.5f;                          // How long to show action for before Credits List
	
	// Member Data
	private float loopTimer = 0.0f;
	private float _actionSwitchTimer = 0;                       // How long to display Action text before displaying Credit List
    private LabelState _labelState = LabelState.Credit;		// What label we should display
	private bool _hasConsumedStart = false;
	private bool _hidden = false;
	private bool _hasWaited = false;
	private bool _isLooping = false;
    
	protected enum LabelState
	{
		Credit,
		Action,
		Ticket
	}
	
	/// <summary>
	/// This always returns 0, so every reset puts loopTimer at 0.
	/// </summary>
	private float loopMoney()
	{
		return 0;
	}
	
	protected override void __OnStart()
	{
		base.__OnStart();
		StartCoroutine(prepareOutro());
	}
	
	private IEnumerator prepareOutro()
	{
		yield return new WaitForSeconds(0.1f);
		
		_hasWaited = true;
	}

	private void creditFragment(int count)
	{
		// A count of zero or below does nothing. When hidden, Show does the dequeue and timer
		// reset itself, so that branch only calls Show.
		if (count > 0)
		{
			if (Showing == false)
				Show();
			else
			{
				dequeueLabels();
				_actionSwitchTimer = SwapLableTime;
				loopTimer = loopMoney();
			}
		}
	}
	
	private void clearLabels()
	{
	}
	
	private void dequeueLabels()
	{
	}
	
	private void hideLabels()
	{
	}

		/// <summary>
	/// Update member date to display or animate based on times and the money toggl
	/// </summary>
	public override void Show()
	{
		base.Show();
		dequeueLabels();
		// With the default value this gives 0.5 s before the label switches.
		_actionSwitchTimer = SwapLableTime;
		loopTimer = loopMoney();
	}

	public override void Hide(bool instant = false)
	{
		base.Hide(instant);
	}

	private void onGameplayStop(StateBase state)
	{
		
	}

	#endregion
	#region Logic

	protected override void ActiveUpdate()
	{
    }

    #endregion
}
