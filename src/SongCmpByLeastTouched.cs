/// <summary>
/// Sorts songs descending by CreatedAt by negating the ascending comparison; null songs come first.
/// </summary>
public class SongCmpByLeastTouched : System.Collections.Generic.IComparer<Song>
{
    public int Compare(Song a, Song b)
    {
        if (a == null)
            return b == null ? 0 : -1;

        if (b == null)
            return 1;

        return -a.CreatedAt.CompareTo(b.CreatedAt);
    }
}
