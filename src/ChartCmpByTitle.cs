using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

/** This comparitor will compare songs based on their title. */
public class ChartCmpByTitle : IComparer<Chart>
{

	public int Compare(Chart a, Chart b)
	{
		// A null chart sorts first, and two nulls compare equal.
		if (NullCheck.IsNull(a, ObjectRefHolder.Object)) return NullCheck.IsNull(b, ObjectRefHolder.Object) ? 0 : -1;

		// A chart without a linked song counts as having an empty title.
		string titleA			= NullCheck.IsNull(a.LinkedSong, ObjectRefHolder.Object) ? "" : a.LinkedSong.Title2;
		// b is checked here too because titleB is read before the null-b return.
		string titleB			= NullCheck.IsNull(b, ObjectRefHolder.Object) || NullCheck.IsNull(b.LinkedSong, ObjectRefHolder.Object) ? "" : b.LinkedSong.Title2;

		return NullCheck.IsNull(b, ObjectRefHolder.Object) ? 1 : titleA.CompareTo(titleB);
	}
}
