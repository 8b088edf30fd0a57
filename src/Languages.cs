/// <summary>
/// The interface languages, stored as their number in the Prefs key "language" (0, English, is the
/// default).
/// </summary>
public enum Languages
{
	English,
	Spanish,
	French,
	Italian,
	German,
	Russian,
	Portuguese,
	Japanese,
	Korean,
	Chinese
}
