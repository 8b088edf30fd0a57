using System;

public static class DateUtils
{
	/// <summary>
	/// True when both times fall on the same calendar day.
	/// </summary>
	public static bool IsLastDateSameDay(DateTime lastDate, DateTime date)
	{
		return lastDate.Date == date.Date;
	}
}
