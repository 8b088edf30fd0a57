using System;

public static class StringHelper
{
	/// <summary>
	/// The number with its English ordinal suffix: 1st, 2nd, 3rd, 4th, 11th, 12th, 13th, 21st.
	/// </summary>
	public static string Ordinal(int number)
	{
		int lastTwo = Math.Abs(number) % 100;
		string suffix = "th";
		if (lastTwo < 11 || lastTwo > 13)
		{
			switch (lastTwo % 10)
			{
			case 1:
				suffix = "st";
				break;
			case 2:
				suffix = "nd";
				break;
			case 3:
				suffix = "rd";
				break;
			}
		}
		return number + suffix;
	}

	/// <summary>
	/// A plain e-mail address: one '@' with text before it, a '.' in the domain with text on both
	/// sides, no white space, at most 254 characters.
	/// </summary>
	public static bool IsValidEmail(string email)
	{
		if (string.IsNullOrEmpty(email) || email.Length > 254)
		{
			return false;
		}
		int at = email.IndexOf('@');
		int dot = email.LastIndexOf('.');
		if (at <= 0 || at != email.LastIndexOf('@') || dot <= at + 1 || dot >= email.Length - 1)
		{
			return false;
		}
		foreach (char c in email)
		{
			if (char.IsWhiteSpace(c))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A username of minLength to maxLength characters, each a letter, a digit or '_'.
	/// </summary>
	public static bool IsValidUsername(string username, uint minLength, uint maxLength)
	{
		if (username == null || username.Length < minLength || username.Length > maxLength)
		{
			return false;
		}
		foreach (char c in username)
		{
			if (!char.IsLetterOrDigit(c) && c != '_')
			{
				return false;
			}
		}
		return true;
	}
}
