namespace Game
{
	public static class ObjectRefHolder
	{
		/// <summary>
		/// It is readonly and set to null here, so it always reads null.
		/// </summary>
		public static readonly object Object = null;
	}
}
