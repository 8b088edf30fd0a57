namespace Game
{
	public static class MachineScoreItemArrayHolder
	{
		/// <summary>
		/// It is readonly and initialized to null, so this array is always null.
		/// </summary>
		public static readonly MachineHighScoreItem[] MachineScoreItems = null;
	}
}
