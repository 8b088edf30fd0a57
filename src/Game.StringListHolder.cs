using System.Collections.Generic;

namespace Game
{
	public static class StringListHolder
	{
		/// <summary>
		/// A static readonly field with a null initializer, so it is always null.
		/// </summary>
		public static readonly List<string> Strings = null;
	}
}
