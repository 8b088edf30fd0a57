namespace Game
{
	public static class PathJoiner
	{
		public static string Join(params string[] parts)
		{
			return string.Concat(parts);
		}

		public static string Concat(params string[] parts)
		{
			return string.Concat(parts);
		}
	}
}
