using UnityEngine;
using System;

// Seed parameters:  MessageKeyParameter

public abstract class Common_CheckEndUserLicenceAgreementFailed<T> : Common_AgreementFailed<T>
	where T : Common_CheckEndUserLicenceAgreementFailed<T>
{
//<FUNCTIONS> [DO NOT DELETE] Add custom methods of the general form:  'public void methodName(arg1, arg2, ...)' below this line.

	protected void ConfigureCheckEula(string messageKey)
	{
		base.Configure("CHECK_EULA_FAILED_TITLE", messageKey);
	}

	protected override string GetFailureMessage()
	{
		string baseText = base.GetFailureMessage();

		// Account creation gets its own message key, chosen when the message is built rather than
		// when configured.
		string locKey = SubSystem<UserAccountMgr>.Instance.IsCreatingNewAccount ? "CHECK_EULA_FAILED_ON_CREATE_MSG" : "CHECK_EULA_FAILED_MSG";
		// Base failure text fills "{1}"; a translation lacking that token loses it.
		return Localize.GetText(locKey).Replace("{1}", baseText);
	}

}
