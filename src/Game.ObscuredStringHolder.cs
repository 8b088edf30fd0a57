using CodeStage.AntiCheat.ObscuredTypes;

namespace Game
{
	public static class ObscuredStringHolder
	{
		/// <summary>
		/// The implicit conversion from "" makes this non-null, and it is never reassigned.
		/// </summary>
		public static readonly ObscuredString ObscuredString = string.Empty;
	}
}
