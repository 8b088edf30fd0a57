using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Picks songs out of the library by what the user has done with them, to decide which content is
/// cached first.
/// </summary>
public class SrchMgr : SubSystem<SrchMgr>
{
	/// <summary>
	/// The library's songs the user has not played yet.
	/// </summary>
	public List<Song> notCompletedByAnyUserSongs
	{
		get
		{
			return SubSystem<LibraryMgr>.Instance.VisibleSongs.Where(song => !song.HasBeenPlayed).ToList();
		}
	}

	/// <summary>
	/// The enabled songs the user has scored on, best score first.
	/// </summary>
	public Song[] songsMatchingBestScore
	{
		get
		{
			return SubSystem<LibraryMgr>.Instance.EnabledSongs
				.Where(song => BestPoints(song) > 0)
				.OrderByDescending(song => BestPoints(song))
				.ToArray();
		}
	}

	/// <summary>
	/// The enabled songs, most popular first.
	/// </summary>
	public Song[] songsMatchingPopularity
	{
		get
		{
			List<Song> songs = SubSystem<LibraryMgr>.Instance.EnabledSongs;
			songs.Sort(new SongCmpByPopularity());
			return songs.ToArray();
		}
	}

	private static uint BestPoints(Song song)
	{
		uint best = 0;
		foreach (Song.Difficulty difficulty in new[] { Song.Difficulty.Easy, Song.Difficulty.Hard, Song.Difficulty.Master, Song.Difficulty.Wild })
		{
			Chart chart = song.GetChart(difficulty);
			if (chart != null && chart.HasRecord && chart.BestPoints > best)
			{
				best = chart.BestPoints;
			}
		}
		return best;
	}
}
