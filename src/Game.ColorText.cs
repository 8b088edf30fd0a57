namespace Game
{
	public static class ColorText
	{
		public static string Concat(params object[] parts)
		{
			return string.Concat(parts);
		}

		public static string itc(params string[] parts)
		{
			return string.Concat(parts);
		}
	}
}
