using CodeStage.AntiCheat.ObscuredTypes;

namespace Game
{
	public static class ValueReader
	{
		public static int Read(ObscuredInt value)
		{
			// This unwraps through ObscuredInt's implicit conversion to int, the reverse of
			// ValueFactory.Create.
			return value;
		}
	}
}
