namespace Game
{
	public static class PathJoiner
	{
		public static string Join(params string[] parts)
		{
			// This adds no separators between parts, and string.Concat treats null parts as empty.
			return string.Concat(parts);
		}
	}
}
