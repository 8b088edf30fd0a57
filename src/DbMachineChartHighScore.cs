/*
 * Stores one high score for a chart on a machine. It holds machine, chart and user ids that start
 * at -1, a points total, version, scoring version and mode numbers, and an achieved date. The
 * constructor registers all eight columns, the properties give typed access to each one, and
 * Update copies all eight after the base copy.
 */
using System;


public class DbMachineChartHighScore : DbRecord<DbMachineChartHighScore>
{
	protected DbInt MachineIdColumn = new DbInt(-1, "MachineId", "machine_id", true, true, false, false, false);

	protected DbInt ChartIdColumn = new DbInt(-1, "ChartId", "chart_id", true, true, false, false, false);

	protected DbInt UserIdColumn = new DbInt(-1, "UserId", "user_id", true, true, false, false, false);

	/// <summary>
	/// Points is a uint, so a score ranges from 0 to 4294967295 and can never be negative.
	/// </summary>
	protected DbUint PointsColumn = new DbUint(0u, "Points", "points", true, true, false, false, false);

	protected DbUint VersionColumn = new DbUint(0u, "Version", "version", true, true, false, false, false);

	protected DbUint ScoringVersionColumn = new DbUint(0u, "ScoringVersion", "scoring_version", true, true, false, false, false);

	protected DbUint ModeColumn = new DbUint(0u, "Mode", "mode", true, true, false, false, false);

	/// <summary>
	/// This column is given null as its default rather than a TimeStamp instance. Its flags also
	/// differ from the other columns here: the second is false and the last is true.
	/// </summary>
	protected DbTimestamp AchievedDateColumn = new DbTimestamp(null, "AchievedDate", "achieved_date", true, false, false, false, true);

	public DbMachineChartHighScore() : base("MachineChartHighScore", "machine_chart_high_score")
	{
		AddValue(MachineIdColumn);
		AddValue(ChartIdColumn);
		AddValue(UserIdColumn);
		AddValue(PointsColumn);
		AddValue(VersionColumn);
		AddValue(ScoringVersionColumn);
		AddValue(ModeColumn);
		AddValue(AchievedDateColumn);
	}

	public int MachineId
	{
		get
		{
			return MachineIdColumn.value;
		}
		set
		{
			MachineIdColumn.value = value;
		}
	}

	public int ChartId
	{
		get
		{
			return ChartIdColumn.value;
		}
		set
		{
			ChartIdColumn.value = value;
		}
	}

	public int UserId
	{
		get
		{
			return UserIdColumn.value;
		}
		set
		{
			UserIdColumn.value = value;
		}
	}

	public uint Points
	{
		get
		{
			return PointsColumn.value;
		}
		set
		{
			PointsColumn.value = value;
		}
	}

	public uint Version
	{
		get
		{
			return VersionColumn.value;
		}
		set
		{
			VersionColumn.value = value;
		}
	}

	public uint ScoringVersion
	{
		get
		{
			return ScoringVersionColumn.value;
		}
		set
		{
			ScoringVersionColumn.value = value;
		}
	}

	public uint Mode
	{
		get
		{
			return ModeColumn.value;
		}
		set
		{
			ModeColumn.value = value;
		}
	}

	public TimeStamp AchievedDate
	{
		get
		{
			return AchievedDateColumn.value;
		}
		set
		{
			AchievedDateColumn.value = value;
		}
	}

	/// <summary>
	/// Runs base.Update, then copies every column through its property, ending with the achieved
	/// date.
	/// </summary>
	public override void Update(DbMachineChartHighScore src)
	{
		base.Update(src);
		MachineId = src.MachineId;
		ChartId = src.ChartId;
		UserId = src.UserId;
		Points = src.Points;
		Version = src.Version;
		ScoringVersion = src.ScoringVersion;
		Mode = src.Mode;
		AchievedDate = src.AchievedDate;
	}
}
