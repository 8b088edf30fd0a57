namespace Game
{
	public static class SongArrayHolder
	{
		/// <summary>
		/// A static readonly field with a null initializer, so it is always null.
		/// </summary>
		public static readonly Song[] Songs = null;
	}
}
