using UnityEngine;
using System;

// Seed parameters:  MessageKeyParameter

public abstract class Common_AcceptTermsOfServiceFailed<T> : Common_AgreementFailed<T>
	where T : Common_AcceptTermsOfServiceFailed<T>
{
//<FUNCTIONS> [DO NOT DELETE] Add custom methods of the general form:  'public void methodName(arg1, arg2, ...)' below this line.

	public void Configure(string messageKey)
	{
		// Title key is fixed here; only the message key varies per caller.
		base.Configure("ACCEPT_TERMS_OF_SERVICE_FAILED_TITLE", messageKey);
	}

	protected override string GetFailureMessage()
	{
		string baseText = base.GetFailureMessage();
		// Base failure text replaces "{1}" in the localized message, so translations must keep
		// that token.
		return Localize.GetText("ACCEPT_TERMS_OF_SERVICE_FAILED_MSG").Replace("{1}", baseText);
	}

}
