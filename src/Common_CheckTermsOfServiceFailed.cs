using UnityEngine;
using System;

// Seed parameters:  MessageKeyParameter

public abstract class Common_CheckTermsOfServiceFailed<T> : Common_AgreementFailed<T>
	where T : Common_CheckTermsOfServiceFailed<T>
{
//<FUNCTIONS> [DO NOT DELETE] Add custom methods of the general form:  'public void methodName(arg1, arg2, ...)' below this line.

	public void Configure(string messageKey)
	{
		base.Configure("CHECK_TERMS_OF_SERVICE_FAILED_TITLE", messageKey);
	}

	protected override string GetFailureMessage()
	{
		string baseText = base.GetFailureMessage();

		// Account creation picks a separate message key, read when the message is built.
		string locKey = SubSystem<UserAccountMgr>.Instance.IsCreatingNewAccount ? "CHECK_TERMS_OF_SERVICE_FAILED_ON_CREATE_MSG" : "CHECK_TERMS_OF_SERVICE_FAILED_MSG";
		// Base failure text fills "{1}" in whichever message was chosen.
		return Localize.GetText(locKey).Replace("{1}", baseText);
	}

}
