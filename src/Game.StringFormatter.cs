namespace Game
{
	public static class StringFormatter
	{
		public static string Concat(params object[] parts)
		{
			return string.Concat(parts);
		}
	}
}
