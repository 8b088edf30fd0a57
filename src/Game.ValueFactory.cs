using CodeStage.AntiCheat.ObscuredTypes;

namespace Game
{
	public static class ValueFactory
	{
		public static ObscuredInt Create(int value)
		{
			// This wraps the int through ObscuredInt's implicit conversion from int.
			return value;
		}
	}
}
