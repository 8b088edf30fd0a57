using System.IO;

/// <summary>
/// What the library asks of a chart: whether it is valid and whether its file is on disk.
/// </summary>
public partial class Chart
{
	/// <summary>
	/// The chart that stands for none: it has no record, is never valid, and compares equal to null, as a
	/// component that belongs to no object does.
	/// </summary>
	public static Chart kBlank
	{
		get
		{
			if (ReferenceEquals(_blank, null))
			{
				_blank = new Chart();
				DestroyImmediate(_blank);
			}
			return _blank;
		}
	}

	private static Chart _blank;

	public bool IsValid
	{
		get { return HasRecord && ParentSong != null; }
	}

	/// <summary>
	/// Whether the chart file of the current cache version is on disk.
	/// </summary>
	public bool IsSourceDownloaded
	{
		get { return HasRecord && File.Exists(GetCachePath(CacheVersion)); }
	}
}
