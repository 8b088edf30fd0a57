namespace Game
{
	public static class ObjectGuard
	{
		public static bool ihy(object obj, object other)
		{
			// other is matched by reference, so an equal but distinct object still passes.
			return obj.NotNull() && !ReferenceEquals(obj, other);
		}
	}
}
