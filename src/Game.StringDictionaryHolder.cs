using System.Collections.Generic;

namespace Game
{
	public static class StringDictionaryHolder
	{
		/// <summary>
		/// It is readonly and initialized to null, so this map is always null.
		/// </summary>
		public static readonly Dictionary<string, string> StringMap = null;
	}
}
