
/*
 * Guest sign-in popup offering a new or an existing account, the guest counterpart of the account
 * menu. It is visible while the tutorial-required flag is set and the user is a guest, and it
 * hides when either condition fails. The clear button clears the flag, so the next active update
 * hides it. DoShow and DoHide play the popup sounds, so every show and hide path is heard.
 */
using UnityEngine;



public class UIXUserAccountSigninPopup : UIXPanel
{
	public UIXLabel LblGuestNotice = null;
	public UIXLabeledButton BtnNewAccount = null;
	public UIXLabeledButton BtnExistingAccount = null;
	public UIXButton BtnClear = null;
	private Btn btn = null;

	protected override void DelayedInit()
	{
		base.DelayedInit();

		UserAccount_Ready stateInstance = State<UserAccount_Ready>.Instance;

		LblGuestNotice.Bind(stateInstance.LblGuestNotice);
		BtnNewAccount.Bind(stateInstance.BtnNewAccount);
		BtnExistingAccount.Bind(stateInstance.BtnExistingAccount);

		btn = new Btn(new Label2(() => string.Empty), OnClear);
		BtnClear.Bind(btn);
	}

	private void OnClear(Btn btnPressed)
	{
		SubSystem<UserAccountMgr>.Instance.IsTutorialRequired = false;
	}

	protected override void ActiveUpdate()
	{
		base.ActiveUpdate();

		LblGuestNotice.Refresh();

		BtnExistingAccount.Refresh();
		BtnNewAccount.Refresh();

		if (!IsVisible)
		{
			if (SubSystem<UserAccountMgr>.Instance.IsTutorialRequired && SubSystem<UserAccountMgr>.Instance.IsGuest)
			{
				Show();
			}
		}
		else
		{
			if (!SubSystem<UserAccountMgr>.Instance.IsTutorialRequired || !SubSystem<UserAccountMgr>.Instance.IsGuest)
			{
				Hide();
			}
		}
	}

	protected override void InactiveUpdate()
	{
		base.InactiveUpdate();

		// While inactive the popup can only open; closing is left to ActiveUpdate.
		if (SubSystem<UserAccountMgr>.Instance.IsTutorialRequired)
		{
			if (SubSystem<UserAccountMgr>.Instance.IsGuest)
			{
				Show();
			}
		}
	}

	protected override void DoShow()
	{
		SubSystem<AudioMgr>.Instance.SFX.PopupOpen.Play();

		base.DoShow();
	}

	protected override void DoHide(bool instant)
	{
		SubSystem<AudioMgr>.Instance.SFX.PopupClose.Play();

		base.DoHide(instant);
	}
}
