/// <summary>
/// A short preview clip of a song, fetched from its url.
/// </summary>
public class Snippet
{
	public string url;

	public Snippet(string url)
	{
		this.url = url;
	}
}
