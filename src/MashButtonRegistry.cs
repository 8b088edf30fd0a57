using System.Collections.Generic;

/// <summary>
/// The buttons and actions that the monkey tester may press at random, each with the four values
/// given at its registration.
/// </summary>
public static class MashButtonRegistry
{
	public class Entry
	{
		public Monkey.MashEvent Mash;
		public float[] Values;
	}

	private static readonly List<Entry> s_Entries = new List<Entry>();

	public static IList<Entry> Entries
	{
		get { return s_Entries.AsReadOnly(); }
	}

	public static void RegisterMashButton(Btn btn, float a, float b, float c, float d)
	{
		RegisterMashButton(() => btn.Press(), a, b, c, d);
	}

	public static void RegisterMashButton(Monkey.MashEvent mash, float a, float b, float c, float d)
	{
		s_Entries.Add(new Entry { Mash = mash, Values = new[] { a, b, c, d } });
	}
}
