namespace Game
{
	public static class StringProxy
	{
		public static string Get(string value)
		{
			// This returns its argument unchanged, including null.
			return value;
		}
	}
}
