/*
 * Counts presses and sets ShowOther once 25 presses arrive with no gap longer than one second.
 * Entering the state resets the count, and leaving it clears ShowOther.
 */
using UnityEngine;

public class Settings_Other : State<Settings_Other>
{
    public Label2 LblDebugStatus;
    float lastTapTime = 0;
    int numberOfTaps = 0;

    public void Pressed()
    {
        numberOfTaps++;
        lastTapTime = Time.realtimeSinceStartup;
    }

	public override void EnterState(StateBase priorState)
	{
        lastTapTime = Time.realtimeSinceStartup;
        numberOfTaps = 0;

        base.EnterState(priorState);
	}

	public bool ShowOther
	{
        get;
        protected set;
	}

	public override void ExitState(StateBase nextState)
	{
		ShowOther = false;

		base.ExitState(nextState);
	}

	public override void Init(StateMachine sm)
	{
		base.Init(sm);

        LblDebugStatus = new Label2(GetAdDebugLblTxt);
	}

	protected override void Update()
	{
		base.Update();

        // A gap of more than one second since the last Pressed call zeroes the count, so 24 quick
        // taps followed by a pause start over.
        if((lastTapTime + 1) < Time.realtimeSinceStartup)
        {
            numberOfTaps = 0;
        }

        if (numberOfTaps >= 25)
        {
            ShowOther = true;
        }
	}

	static string GetAdDebugLblTxt()
	{
        string returnValue = 
            SubSystem<AdsMgr>.Instance.DebugScreenInfo;

		return returnValue;
	}

}
