using UnityEngine;

/// <summary>
/// Null tests that treat a destroyed engine object as null, as the engine's own comparison does.
/// </summary>
public static class ExtentionMethods
{
	public static bool NotNull(this object obj)
	{
		Object unityObject = obj as Object;
		return obj is Object ? unityObject != null : obj != null;
	}

	public static bool Null(this object obj)
	{
		return !NotNull(obj);
	}

	public static bool IsValid(this object obj)
	{
		return NotNull(obj);
	}

	public static bool Bound(this object obj)
	{
		return NotNull(obj);
	}

	public static bool Differs(this object obj, object other)
	{
		return !Equals(obj, other);
	}

	public static T CastTo<T>(this object obj) where T : class
	{
		return obj as T;
	}
}

public static class Is
{
	public static bool Bound(object obj)
	{
		return obj.NotNull();
	}
}
