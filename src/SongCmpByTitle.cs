/// <summary>
/// Sorts songs ascending by Title2; a null song always comes before any non-null song.
/// </summary>
public class SongCmpByTitle : System.Collections.Generic.IComparer<Song>
{
    public int Compare(Song a, Song b)
    {
        if (a == null)
            return b == null ? 0 : -1;

        if (b == null)
            return 1;

        return a.Title2.CompareTo(b.Title2);
    }
}
