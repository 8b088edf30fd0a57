namespace Game
{
	public static class TextConcatenator
	{
		public static string Concat(params object[] parts)
		{
			return string.Concat(parts);
		}
	}
}
