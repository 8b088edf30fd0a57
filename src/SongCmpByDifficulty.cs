/// <summary>
/// Sorts songs ascending by the ClearCount of each song's chart at the preferred difficulty, which
/// is read from UserAccountMgr for both songs. Null songs come first, then songs that have no chart
/// at that difficulty.
/// </summary>
public class SongCmpByDifficulty : System.Collections.Generic.IComparer<Song>
{
    public int Compare(Song a, Song b)
    {
        if (a == null)
            return b == null ? 0 : -1;

        if (b == null)
            return 1;

        var aDiff = a.GetChart(SubSystem<UserAccountMgr>.Instance.PreferredDifficulty);
        var bDiff = b.GetChart(SubSystem<UserAccountMgr>.Instance.PreferredDifficulty);

        if (aDiff == null)
            return bDiff == null ? 0 : -1;

        if (bDiff == null)
            return 1;

        return aDiff.ClearCount.CompareTo(bDiff.ClearCount);
    }
}
