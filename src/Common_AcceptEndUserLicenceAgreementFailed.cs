using UnityEngine;
using System;

// Seed parameters:  MessageKeyParameter

public abstract class Common_AcceptEndUserLicenceAgreementFailed<T> : Common_AgreementFailed<T>
	where T : Common_AcceptEndUserLicenceAgreementFailed<T>
{
//<FUNCTIONS> [DO NOT DELETE] Add custom methods of the general form:  'public void methodName(arg1, arg2, ...)' below this line.

	protected void ConfigureAcceptEula(string messageKey)
	{
		// The EULA accept failure reuses the terms-of-service title key, so both accept failures
		// show the same title.
		base.Configure("ACCEPT_TERMS_OF_SERVICE_FAILED_TITLE", messageKey);
	}

	protected override string GetFailureMessage()
	{
		string baseText = base.GetFailureMessage();
		// The base failure text is placed wherever "{1}" appears in the localized message; without
		// "{1}" it is dropped.
		return Localize.GetText("ACCEPT_TERMS_OF_SERVICE_FAILED_MSG").Replace("{1}", baseText);
	}

}
