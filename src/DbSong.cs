/*
 * Describes one song. It holds file, title and credit text, content type and cost, a tempo range,
 * a release date, region and unlock uint fields, version numbers and a cover loading colour. It
 * also has four chart links and child links to DbSongVisualOffset rows. Columns are registered
 * with the base record in the constructor and exposed through typed properties, several of which
 * convert values: enum casts, and a six-digit hex string turned into a Color32. Update copies the
 * column values, copies just the Id of each chart link, and clones the visual offset links from
 * the source.
 */
using System;
using System.Globalization;
using UnityEngine;


public class DbSong : DbRecord<DbSong>
{
	protected DbInt ContentTypeColumn = new DbInt(0, "ContentType", "content_type", true, true, false, false, false);

	protected DbUint CostColumn = new DbUint(0u, "Cost", "cost", true, true, false, false, false);

	protected DbChar64 FileNameColumn = new DbChar64(string.Empty, "FileName", "file_name", true, true, false, false);

	protected DbChar64 TitleColumn = new DbChar64(string.Empty, "Title", "title", true, true, false, false);

	protected DbChar64 SubTitleColumn = new DbChar64(string.Empty, "SubTitle", "sub_title", true, true, false, false);

	protected DbChar64 ArtistColumn = new DbChar64(string.Empty, "Artist", "artist", true, true, false, false);

	protected DbChar64 GenreColumn = new DbChar64(string.Empty, "Genre", "genre", true, true, false, false);

	protected DbChar64 LabelColumn = new DbChar64(string.Empty, "Label", "label", true, true, false, false);

	protected DbChar64 UrlColumn = new DbChar64(string.Empty, "URL", "url", true, true, false, false);

	protected DbString CollectionColumn = new DbString(string.Empty, "Collection", "collection", true, true, false);

	/// <summary>
	/// This is the only bool column here that defaults to true.
	/// </summary>
	protected DbBool RankGloballyColumn = new DbBool(true, "RankGlobally", "rank_globally", true, true, false);

	protected DbFloat BpmColumn = new DbFloat(0f, "BPM", "bpm", true, true, false, false, false);

	protected DbFloat MinBpmColumn = new DbFloat(0f, "MinBPM", "min_bpm", true, true, false, false, false);

	protected DbFloat MaxBpmColumn = new DbFloat(0f, "MaxBPM", "max_bpm", true, true, false, false, false);

	protected DbBool MatureContentColumn = new DbBool(false, "MatureContent", "mature_content", true, true, false);

	/// <summary>
	/// The ReleaseDate getter reads .Date from this column's value, so the column is given an
	/// actual TimeStamp instance as its default rather than null.
	/// </summary>
	protected DbTimestamp ReleaseDateColumn = new DbTimestamp(new TimeStamp(false), "ReleaseDate", "release_date", true, false, false, false, false);

	protected DbUint HeaderVersionColumn = new DbUint(0u, "HeaderVersion", "header_version", true, true, false, false, false);

	protected DbUint SourceVersionColumn = new DbUint(0u, "SourceVersion", "source_version", true, true, false, false, false);

	/// <summary>
	/// The default "FFFFFF" reads back through FromHexColor as Color32(255, 255, 255, 255).
	/// </summary>
	protected DbString CoverLoadingColorColumn = new DbString("FFFFFF", "CoverLoadingColor", "cover_loading_color", true, true, false);

	/// <summary>
	/// Child DbSongVisualOffset links matched on parent_song_id, the same column name that
	/// DbSongVisualOffset.ParentSong uses. VisualOffsets exposes the list.
	/// </summary>
	protected DbChildRecordLinks<DbSongVisualOffset> VisualOffsetLinks = new DbChildRecordLinks<DbSongVisualOffset>("VisualOffsets", "VisualOffset", "parent_song_id");

	/// <summary>
	/// The four chart links are public and pass false as their third argument, where
	/// DbSongVisualOffset.ParentSong passes true.
	/// </summary>
	public DbRecordLink<DbChart> EasyChart = new DbRecordLink<DbChart>("EasyChart", "easy_chart", false);

	public DbRecordLink<DbChart> HardChart = new DbRecordLink<DbChart>("HardChart", "hard_chart", false);

	public DbRecordLink<DbChart> MasterChart = new DbRecordLink<DbChart>("MasterChart", "master_chart", false);

	public DbRecordLink<DbChart> BossChart = new DbRecordLink<DbChart>("BossChart", "boss_chart", false);

	/// <summary>
	/// uint.MaxValue sets all 32 bits, so a new song starts with every bit set both here and in
	/// RegionLockFlags.
	/// </summary>
	protected DbUint RegionFlagsColumn = new DbUint(uint.MaxValue, "RegionFlags", "region_flags", true, true, false, false, false);

	protected DbUint RegionLockFlagsColumn = new DbUint(uint.MaxValue, "RegionLockFalgs", "region_lock_flags", true, true, false, false, false);

	/// <summary>
	/// The enum value is stored as a uint. HomeRegion converts it through int on the way back, so
	/// even a negative member round-trips: -1 is stored as 4294967295 and read back as -1.
	/// </summary>
	protected DbUint HomeRegionColumn = new DbUint((uint)Location.Region.RestOfWorld, "HomeRegion", "home_region", true, true, false, false, false);

	protected DbUint DownloadPriorityWeightColumn = new DbUint(0u, "DownloadPriorityWeight", "download_priority_weight", true, true, false, false, false);

	protected DbUint UserUnlockFlagsColumn = new DbUint(0u, "UserUnlockFlags", "user_unlock_flags", true, true, false, false, false);

	protected DbUint UserUnlockLevelColumn = new DbUint(0u, "UserUnlockLevel", "user_unlock_level", true, true, false, false, false);

	protected DbUint MachineUnlockFlagsColumn = new DbUint(0u, "MachineUnlockFlags", "machine_unlock_flags", true, true, false, false, false);

	/// <summary>
	/// Registers all 26 columns, the visual offset child links and the four chart links with the
	/// base record, which makes 31 AddValue calls.
	/// </summary>
	public DbSong() : base("Song", "song")
	{
		AddValue(FileNameColumn);
		AddValue(ContentTypeColumn);
		AddValue(CostColumn);
		AddValue(RegionFlagsColumn);
		AddValue(RegionLockFlagsColumn);
		AddValue(HomeRegionColumn);
		AddValue(DownloadPriorityWeightColumn);
		AddValue(CoverLoadingColorColumn);
		AddValue(UserUnlockFlagsColumn);
		AddValue(UserUnlockLevelColumn);
		AddValue(MachineUnlockFlagsColumn);
		AddValue(HeaderVersionColumn);
		AddValue(SourceVersionColumn);
		AddValue(CollectionColumn);
		AddValue(TitleColumn);
		AddValue(SubTitleColumn);
		AddValue(ArtistColumn);
		AddValue(GenreColumn);
		AddValue(LabelColumn);
		AddValue(UrlColumn);
		AddValue(BpmColumn);
		AddValue(MinBpmColumn);
		AddValue(MaxBpmColumn);
		AddValue(MatureContentColumn);
		AddValue(ReleaseDateColumn);
		AddValue(RankGloballyColumn);
		AddValue(VisualOffsetLinks);
		AddValue(EasyChart);
		AddValue(HardChart);
		AddValue(MasterChart);
		AddValue(BossChart);
	}

	/// <summary>
	/// Stored as an int; the cast does not check that the value is a defined Song.ContentType
	/// member.
	/// </summary>
	public Song.ContentType ContentType
	{
		get
		{
			return (Song.ContentType)ContentTypeColumn.value;
		}
		set
		{
			ContentTypeColumn.value = (int)value;
		}
	}

	public uint Cost
	{
		get
		{
			return CostColumn.value;
		}
		set
		{
			CostColumn.value = value;
		}
	}

	/// <summary>
	/// The getter parses the stored hex string on every read. The setter writes six hex digits and
	/// drops alpha, so a colour set with alpha 128 reads back with alpha 255.
	/// </summary>
	public Color32 CoverLoadingColor
	{
		get
		{
			return FromHexColor(CoverLoadingColorColumn.value);
		}
		set
		{
			CoverLoadingColorColumn.value = ToHexColor(value);
		}
	}

	public string FileName
	{
		get
		{
			return FileNameColumn.value;
		}
		set
		{
			FileNameColumn.value = value;
		}
	}

	public string Title
	{
		get
		{
			return TitleColumn.value;
		}
		set
		{
			TitleColumn.value = value;
		}
	}

	public string SubTitle
	{
		get
		{
			return SubTitleColumn.value;
		}
		set
		{
			SubTitleColumn.value = value;
		}
	}

	public string Artist
	{
		get
		{
			return ArtistColumn.value;
		}
		set
		{
			ArtistColumn.value = value;
		}
	}

	public string Genre
	{
		get
		{
			return GenreColumn.value;
		}
		set
		{
			GenreColumn.value = value;
		}
	}

	public string Label
	{
		get
		{
			return LabelColumn.value;
		}
		set
		{
			LabelColumn.value = value;
		}
	}

	public string Url
	{
		get
		{
			return UrlColumn.value;
		}
		set
		{
			UrlColumn.value = value;
		}
	}

	public bool RankGlobally
	{
		get
		{
			return RankGloballyColumn.value;
		}
		set
		{
			RankGloballyColumn.value = value;
		}
	}

	public float Bpm
	{
		get
		{
			return BpmColumn.value;
		}
		set
		{
			BpmColumn.value = value;
		}
	}

	public float MinBpm
	{
		get
		{
			return MinBpmColumn.value;
		}
		set
		{
			MinBpmColumn.value = value;
		}
	}

	public float MaxBpm
	{
		get
		{
			return MaxBpmColumn.value;
		}
		set
		{
			MaxBpmColumn.value = value;
		}
	}

	public bool MatureContent
	{
		get
		{
			return MatureContentColumn.value;
		}
		set
		{
			MatureContentColumn.value = value;
		}
	}

	public string Collection
	{
		get
		{
			return CollectionColumn.value;
		}
		set
		{
			CollectionColumn.value = value;
		}
	}

	public uint RegionFlags
	{
		get
		{
			return RegionFlagsColumn.value;
		}
		set
		{
			RegionFlagsColumn.value = value;
		}
	}

	public uint RegionLockFlags
	{
		get
		{
			return RegionLockFlagsColumn.value;
		}
		set
		{
			RegionLockFlagsColumn.value = value;
		}
	}

	public Location.Region HomeRegion
	{
		get
		{
			// The uint is cast to int before the enum cast, so values above int.MaxValue come back
			// as negative enum values.
			return (Location.Region)(int)HomeRegionColumn.value;
		}
		set
		{
			HomeRegionColumn.value = (uint)value;
		}
	}

	public uint DownloadPriorityWeight
	{
		get
		{
			return DownloadPriorityWeightColumn.value;
		}
		set
		{
			DownloadPriorityWeightColumn.value = value;
		}
	}

	public uint HeaderVersion
	{
		get
		{
			return HeaderVersionColumn.value;
		}
		set
		{
			HeaderVersionColumn.value = value;
		}
	}

	public uint SourceVersion
	{
		get
		{
			return SourceVersionColumn.value;
		}
		set
		{
			SourceVersionColumn.value = value;
		}
	}

	/// <summary>
	/// Only the Date of the stored TimeStamp is exposed. The setter writes into the TimeStamp the
	/// column already holds instead of assigning a new one.
	/// </summary>
	public DateTime ReleaseDate
	{
		get
		{
			return ReleaseDateColumn.value.Date;
		}
		set
		{
			ReleaseDateColumn.value.Date = value;
		}
	}

	public uint UserUnlockFlags
	{
		get
		{
			return UserUnlockFlagsColumn.value;
		}
		set
		{
			UserUnlockFlagsColumn.value = value;
		}
	}

	public uint UserUnlockLevel
	{
		get
		{
			return UserUnlockLevelColumn.value;
		}
		set
		{
			UserUnlockLevelColumn.value = value;
		}
	}

	public uint MachineUnlockFlags
	{
		get
		{
			return MachineUnlockFlagsColumn.value;
		}
		set
		{
			MachineUnlockFlagsColumn.value = value;
		}
	}

	public System.Collections.Generic.List<DbRecordLink<DbSongVisualOffset>> VisualOffsets
	{
		get
		{
			return VisualOffsetLinks.childItems;
		}
	}

	/// <summary>
	/// Runs base.Update first. The colour passes through CoverLoadingColor, so the hex text is
	/// parsed and rewritten: a source value "ff8000" is stored here as "FF8000". If the source
	/// colour cannot be parsed, this throws at that step, after ContentType and Cost have already
	/// been copied.
	/// </summary>
	public override void Update(DbSong src)
	{
		base.Update(src);
		ContentType = src.ContentType;
		Cost = src.Cost;
		CoverLoadingColor = src.CoverLoadingColor;
		FileName = src.FileName;
		Title = src.Title;
		SubTitle = src.SubTitle;
		Artist = src.Artist;
		Genre = src.Genre;
		Label = src.Label;
		Url = src.Url;
		ReleaseDate = src.ReleaseDate;
		RankGlobally = src.RankGlobally;
		Bpm = src.Bpm;
		MinBpm = src.MinBpm;
		MaxBpm = src.MaxBpm;
		MatureContent = src.MatureContent;
		// Copies only the Id field of each chart link.
		EasyChart.Id = src.EasyChart.Id;
		HardChart.Id = src.HardChart.Id;
		MasterChart.Id = src.MasterChart.Id;
		BossChart.Id = src.BossChart.Id;
		Collection = src.Collection;
		RegionFlags = src.RegionFlags;
		RegionLockFlags = src.RegionLockFlags;
		HomeRegion = src.HomeRegion;
		DownloadPriorityWeight = src.DownloadPriorityWeight;
		HeaderVersion = src.HeaderVersion;
		SourceVersion = src.SourceVersion;
		UserUnlockFlags = src.UserUnlockFlags;
		UserUnlockLevel = src.UserUnlockLevel;
		MachineUnlockFlags = src.MachineUnlockFlags;
		// The visual offset links are copied last, with the link collection's own Clone rather
		// than field by field.
		VisualOffsetLinks.Clone(src.VisualOffsetLinks);
	}

	/// <summary>
	/// Formats R, G and B as two uppercase hex digits each and ignores alpha: Color32(18, 52, 86,
	/// 0) becomes "123456".
	/// </summary>
	private string ToHexColor(Color32 color)
	{
		string text = string.Concat(new string[]
		{
			color.r.ToString("X2"),
			color.g.ToString("X2"),
			color.b.ToString("X2")
		});
		return text;
	}

	/// <summary>
	/// Reads three two-digit hex pairs from the start of the string and fixes alpha at 255, so
	/// "123456" gives (18, 52, 86, 255). Characters after the sixth are ignored. A string shorter
	/// than six characters throws ArgumentOutOfRangeException from Substring, and non-hex digits
	/// throw FormatException.
	/// </summary>
	private Color32 FromHexColor(string hex)
	{
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		return new Color32(r, g, b, 255);
	}
}
