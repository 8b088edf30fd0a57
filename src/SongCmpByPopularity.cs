/// <summary>
/// Sorts songs descending by GlobalPlayCount, so the most-played songs come first; null songs come
/// before them.
/// </summary>
public class SongCmpByPopularity : System.Collections.Generic.IComparer<Song>
{
    public int Compare(Song a, Song b)
    {
        if (a == null)
            return b == null ? 0 : -1;

        if (b == null)
            return 1;

        return b.GlobalPlayCount.CompareTo(a.GlobalPlayCount);
    }
}
