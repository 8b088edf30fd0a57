// Stand-in for the Unity 4 engine (UnityEngine.Mathf): Max over an int array (params int[]), the
// overload that UserAccountMgr calls; the other Mathf members are in MathTypes.cs.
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
