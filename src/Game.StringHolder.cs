namespace Game
{
	public static class StringHolder
	{
		/// <summary>
		/// It is readonly and set to the empty string, so it is never null.
		/// </summary>
		public static readonly string Text = string.Empty;
	}
}
