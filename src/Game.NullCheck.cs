namespace Game
{
	public static class NullCheck
	{
		public static bool IsNull(object obj, object nullRef)
		{
			// nullRef is matched by reference, so an equal but distinct object does not count.
			return obj.Null() || ReferenceEquals(obj, nullRef);
		}
	}
}
