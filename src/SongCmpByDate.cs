/// <summary>
/// Sorts songs descending by ReleaseDate, so the latest date comes first; null songs come first.
/// </summary>
public class SongCmpByDate : System.Collections.Generic.IComparer<Song>
{
    public int Compare(Song a, Song b)
    {
        if (a == null)
            return (b == null) ? 0 : -1;

        if (b == null)
            return 1;

        return (b.ReleaseDate).CompareTo(a.ReleaseDate);
    }
}
