namespace Game
{
	public static class HighScoreHolder
	{
		/// <summary>
		/// A static readonly field with a null initializer, so it is always null.
		/// </summary>
		public static readonly DbChartHighScore Score = null;
	}
}
