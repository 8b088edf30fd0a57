/*
 * Shows an agreement split across two labels at the midpoint of its lines, with Accept enabled
 * only while the read toggle is checked. Entering resets the toggle, so every visit needs a fresh
 * confirmation, and the back button acts as Decline. Subclasses supply the title, subtitle and
 * full text, and react through OnAccepted and OnDeclined.
 */
using System;
using UnityEngine;

public abstract class Common_ShowAgreement<T> : Common_Back<T> where T : Common_ShowAgreement<T>
{
	#region Fields

	public Label2 LblTitle;
	public Label2 LblSubtitle;
	public Label2 LblAgreementText;
	public Label2 LblAgreementText2;
	public Label2 LblVerifyHeader;
	public Label2 LblVerifyMessage;
	public Toggle TglVerify;
	public Btn BtnAccept;

	/// <summary>
	/// Backs the read toggle; SetToggleState copies it into BtnAccept.Enabled.
	/// </summary>
	bool m_DeclineEnabled;

	#endregion	// Fields



	#region State

	public override void Init(StateMachine sm)
	{
		base.Init(sm);

		LblTitle = new Label2(this.GetTitle);
		LblSubtitle = new Label2(this.GetSubtitle);
		LblAgreementText = new Label2(GetFirstHalfOfAgreementText);
		LblAgreementText2 = new Label2(GetSecondHalfOfAgreementText);
		LblVerifyHeader = new Label2(() => Localize.GetText("AGREEMENT_READ_VERIFY_LBL"));
		LblVerifyMessage = new Label2(() => Localize.GetText("AGREEMENT_READ_VERIFY_MSG"));
		TglVerify = new Toggle(new Label2(() => "READ"), GetToggleState, SetToggleState);
		BtnAccept = new Btn(new Label2(() => Localize.GetText("ACCEPT_BTN")), OnBtnPress_Accept);
	}

	/// <summary>
	/// Keeps the first Length/2 lines, each followed by a newline: "a\nb\nc" splits into 3 lines,
	/// 3/2 = 1, giving "a\n".
	/// </summary>
	string GetFirstHalfOfAgreementText()
	{
		string completeAgreementText = this.GetAgreementFullText();
		string textSep = completeAgreementText;
		char[] chars = { '\n' };
		string[] textAry = textSep.Split(chars);

		string value = string.Empty;
		for(int i = 0; i < textAry.Length/2; ++i)
		{
			value = value + textAry[i] + "\n";
		}

		return value;
	}

	/// <summary>
	/// Starting at the same index means the two halves neither overlap nor skip a line; for
	/// "a\nb\nc" this yields "b\nc\n", so an odd middle line lands in this half.
	/// </summary>
	string GetSecondHalfOfAgreementText()
	{
		string completeAgreementText = this.GetAgreementFullText();
		string textSep = completeAgreementText;
		char[] chars = { '\n' };
		string[] textAry = textSep.Split(chars);

		string value = string.Empty;
		for(int i = textAry.Length/2; i < textAry.Length; ++i)
		{
			value = value + textAry[i] + "\n";
		}

		return value;
	}

	public override void EnterState(StateBase priorState)
	{
		// Runs before base entry so Accept starts disabled on every visit.
		bool performedSetToggleState = SetToggleState(false);

		SubSystem<AudioMgr>.Instance.SFX.PopupOpen.Play();

		base.EnterState(priorState);
	}

	public override void ExitState(StateBase nextState)
	{
		SubSystem<AudioMgr>.Instance.SFX.PopupClose.Play();

		base.ExitState(nextState);
	}

	#endregion // State



	#region Help Box

	protected abstract string GetTitle();
	protected abstract string GetSubtitle();
	protected abstract string GetAgreementFullText();

	#endregion	// Help Box



	#region Back Button

	protected override string GetBackButtonText()
	{
		return Localize.GetText("DECLINE_BTN");
	}

	#endregion	// Back Button



	#region Buttons

	bool GetToggleState()
	{
		return m_DeclineEnabled;
	}

	/// <summary>
	/// The sounds play only on a real change; the value then sets Accept's enabled state and is
	/// returned.
	/// </summary>
	bool SetToggleState(bool value)
	{
		if(value && !m_DeclineEnabled)
		{
			SubSystem<AudioMgr>.Instance.SFX.ToggleOn.Play();
		}

		if(!value && m_DeclineEnabled)
		{
			SubSystem<AudioMgr>.Instance.SFX.ToggleOff.Play();
		}

		m_DeclineEnabled = value;
		BtnAccept.Enabled = m_DeclineEnabled;

		return m_DeclineEnabled;
	}

	protected abstract void OnAccepted();
	
	void OnBtnPress_Accept(Btn btn)
	{
		// Repeats the toggle check, so OnAccepted runs only after the agreement is marked as read.
		if(m_DeclineEnabled)
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("Common_ShowAgreement").SetEventAction("Accept"));
			SubSystem<AudioMgr>.Instance.SFX.Yes.Play();

			OnAccepted();
		}
	}

	protected override void OnBackPressed()
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("Common_ShowAgreement").SetEventAction("Decline"));
		SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
		
		OnDeclined();
	}

	protected abstract void OnDeclined();

	#endregion	// Buttons
}
