/// <summary>
/// Value comparison of any two values, as object.Equals: two strings with the same characters are
/// equal, values of different types are not.
/// </summary>
public static class EqualityExtensions
{
	public static bool IsEqual(this object obj, object other)
	{
		return Equals(obj, other);
	}
}
