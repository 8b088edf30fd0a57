namespace Game
{
	public static class ChartHolder
	{
		/// <summary>
		/// It is readonly and set to null here, so it always reads null.
		/// </summary>
		public static readonly Chart Chart = null;
	}
}
