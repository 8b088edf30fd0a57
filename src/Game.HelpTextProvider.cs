using UnityEngine;

namespace Game
{
	public static class HelpTextProvider
	{
		public static GUILayoutOption[] ihm(int count)
		{
			return new GUILayoutOption[count];
		}
	}
}
