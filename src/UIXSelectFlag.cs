using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The flag picker, shown only while the select-flag state is active: one flag a country. A tapped
/// flag sends SelectFlag up to this view, which hands its country to the state and highlights it;
/// OK submits the choice.
/// </summary>
public class UIXSelectFlag : UIXPanel
{
	public UIXLabel LblTitle;
	public UIXLabel LblSubtitle;
	public UIXLabeledButton BtnOK;
	public UIGrid Grid;
	public UIXFlag FlagPrefab;

	private readonly List<UIXFlag> m_Flags = new List<UIXFlag>();

	protected override void DelayedInit()
	{
		base.DelayedInit();

		foreach (Country.Code code in Enum.GetValues(typeof(Country.Code)))
		{
			UIXFlag flag = (UIXFlag)Instantiate(FlagPrefab);
			flag.name = "Flag_" + code;
			flag.transform.parent = Grid.transform;
			flag.gameObject.SetActive(true);
			flag.Refresh(code);
			m_Flags.Add(flag);
		}
		Grid.Reposition();

		State<AccountSettings_SelectFlag>.Instance.OnEnterState += OnEnterState;
		State<AccountSettings_SelectFlag>.Instance.OnExitState += OnExitState;
	}

	private void OnEnterState(StateBase callingState, StateBase priorState)
	{
		AccountSettings_SelectFlag s = State<AccountSettings_SelectFlag>.Instance;
		LblTitle.Bind(s.LblTitle);
		LblSubtitle.Bind(s.LblSubtitle);
		BtnOK.Bind(s.BtnOK);
		Highlight(SubSystem<UserAccountMgr>.Instance.CountryCode);
		Show();
	}

	private void OnExitState(StateBase callingState, StateBase nextState)
	{
		Hide();
	}

	private void SelectFlag(UIXFlag flag)
	{
		State<AccountSettings_SelectFlag>.Instance.SetupFlagRequest(flag.CountryCode);
		Highlight(flag.CountryCode);
	}

	private void Highlight(Country.Code code)
	{
		foreach (UIXFlag flag in m_Flags)
		{
			flag.SetSelect(flag.CountryCode == code);
		}
	}
}
