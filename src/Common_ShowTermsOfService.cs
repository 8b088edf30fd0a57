/// <summary>
/// Same as the licence screen, with the terms of service text keys and text.
/// </summary>
public abstract class Common_ShowTermsOfService<T> : Common_ShowAgreement<T> where T : Common_ShowTermsOfService<T>
{
	protected override string GetTitle()
	{
		return Localize.GetText("TERMS_OF_SERVICE_TITLE");
	}

	protected override string GetSubtitle()
	{
		return Localize.GetText("TERMS_OF_SERVICE_SUBTITLE");
	}

	protected override string GetAgreementFullText()
	{
		return SubSystem<UserAccountMgr>.Instance.TosText;
	}
}
