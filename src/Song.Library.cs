using System.Collections;

/// <summary>
/// What the library asks of a song: whether it is valid and available, and the downloads of its
/// header, source and charts.
/// </summary>
public partial class Song
{
	/// <summary>
	/// How far a song's preview is kept on disk.
	/// </summary>
	public enum CachedState
	{
		NOT_CACHED,
		CACHED_FULLY_IF_ENABLED,
		CACHED_FULLY_IF_UNLOCKED,
	}

	/// <summary>
	/// Download priorities that the caching job gives to the songs it wants first; they rank above
	/// the server's weights.
	/// </summary>
	public const uint defaultImportanceId = 1000000u;
	public const uint relationToStarsIdStart = 2000000u;
	public const uint relationToMegaPlaysIdStart = 3000000u;

	/// <summary>
	/// The song that stands for none: it has no record, is never valid, and compares equal to null, as a
	/// component that belongs to no object does.
	/// </summary>
	public static Song kBlank
	{
		get
		{
			if (ReferenceEquals(_blank, null))
			{
				_blank = new Song();
				DestroyImmediate(_blank);
			}
			return _blank;
		}
	}

	private static Song _blank;

	public Snippet[] snippets = new Snippet[0];

	public CachedState previewCacheState = CachedState.CACHED_FULLY_IF_UNLOCKED;

	public bool IsValid
	{
		get { return HasRecord; }
	}

	public bool IsAvailable
	{
		get { return !IsUnavailable; }
	}

	/// <summary>
	/// True when the user may only hear the song's preview, not play it.
	/// </summary>
	public bool IsSourcePreview
	{
		get { return !IsAccessible; }
	}

	/// <summary>
	/// Whether what the user may play of the song is on disk: the source bundle, or for a song the
	/// user may only preview, the header bundle with the preview.
	/// </summary>
	public bool IsSourceDownloaded
	{
		get { return IsSourcePreview ? IsHeaderDownloaded : ValidateSongSource(); }
	}

	public IEnumerator DownloadHeader()
	{
		return DoCacheHeaderData(false);
	}

	public IEnumerator DownloadSource()
	{
		return DoCacheSourceData(false);
	}

	/// <summary>
	/// Downloads the chart of the difficulty.
	/// </summary>
	public IEnumerator DownloadSource(Song.Difficulty difficulty)
	{
		Chart chart = GetChart(difficulty);
		if (chart != null)
		{
			yield return StartCoroutine(chart.DoCacheChartData(false));
		}
	}

	/// <summary>
	/// The chart of the difficulty; with availableOnly, null unless the chart is available to the
	/// user.
	/// </summary>
	public Chart GetChartForDiffifulty(Song.Difficulty difficulty, bool availableOnly)
	{
		Chart chart = GetChart(difficulty);
		if (chart == null || (availableOnly && !chart.IsAvailable))
		{
			return null;
		}
		return chart;
	}
}
