// Stand-in for the engine's Mathf: the overloads that area C's code calls beyond MathTypes.cs.
namespace UnityEngine
{
	public partial struct Mathf
	{
		public static int Max(params int[] values)
		{
			int m = values.Length > 0 ? values[0] : 0;
			foreach (int v in values)
			{
				m = Max(m, v);
			}
			return m;
		}
	}
}
