/*
 * Holds one visual offset for a song: a link to the parent song through parent_song_id, a float
 * offset, a platform number and a device string. The parent DbSong collects these rows through its
 * child links on the same column. Platform is kept as a uint and cast through int to
 * PlatformInfo.Type. Update copies device, platform, the parent link's Id and the offset after the
 * base copy.
 */
using System;


public class DbSongVisualOffset : DbRecord<DbSongVisualOffset>
{
	public DbRecordLink<DbSong> ParentSong = new DbRecordLink<DbSong>("ParentSong", "parent_song_id", true);

	protected DbFloat OffsetColumn = new DbFloat(0f, "Offset", "offset", true, true, false, false, false);

	protected DbUint PlatformColumn = new DbUint(0u, "Platform", "platform", true, true, false, false, false);

	protected DbString DeviceColumn = new DbString(string.Empty, "Device", "device", true, true, false);

	public DbSongVisualOffset() : base("SongVisualOffset", "song_visual_offset")
	{
		AddValue(ParentSong);
		AddValue(OffsetColumn);
		AddValue(PlatformColumn);
		AddValue(DeviceColumn);
	}

	public float Offset
	{
		get
		{
			return OffsetColumn.value;
		}
		set
		{
			OffsetColumn.value = value;
		}
	}

	public string Device
	{
		get
		{
			return DeviceColumn.value;
		}
		set
		{
			DeviceColumn.value = value;
		}
	}

	public PlatformInfo.Type Platform
	{
		get
		{
			return (PlatformInfo.Type)(int)PlatformColumn.value;
		}
		set
		{
			PlatformColumn.value = (uint)value;
		}
	}

	public override void Update(DbSongVisualOffset src)
	{
		base.Update(src);
		Device = src.Device;
		Platform = src.Platform;
		ParentSong.Id = src.ParentSong.Id;
		Offset = src.Offset;
	}
}
