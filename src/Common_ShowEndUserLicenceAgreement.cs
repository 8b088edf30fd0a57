/// <summary>
/// Supplies the licence agreement's localized title, subtitle and text to the shared agreement
/// screen; T is the concrete subclass.
/// </summary>
public abstract class Common_ShowEndUserLicenceAgreement<T> : Common_ShowAgreement<T> where T : Common_ShowEndUserLicenceAgreement<T>
{
	protected override string GetTitle()
	{
		return Localize.GetText("END_USER_LICENCE_AGREEMENT_TITLE");
	}

	protected override string GetSubtitle()
	{
		return Localize.GetText("END_USER_LICENCE_AGREEMENT_SUBTITLE");
	}

	protected override string GetAgreementFullText()
	{
		return SubSystem<UserAccountMgr>.Instance.EulaText;
	}
}
