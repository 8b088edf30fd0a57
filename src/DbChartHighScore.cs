/// <summary>
/// The player's best score on one chart, as the server keeps it after a score sync.
/// </summary>
public class DbChartHighScore : DbRecord<DbChartHighScore>
{
	/// <summary>
	/// ChartId defaults to -1, not 0. A score not yet tied to a chart reads -1.
	/// </summary>
	protected DbInt ChartIdColumn = new DbInt(-1, "ChartId", "chart_id", true, true, false, false, false);

	protected DbInt GradeColumn = new DbInt(0, "Grade", "grade", true, true, false, false, false);

	protected DbUint PointsColumn = new DbUint(0u, "Points", "points", true, true, false, false, false);

	protected DbUint MaxComboColumn = new DbUint(0u, "MaxCombo", "max_combo", true, true, false, false, false);

	protected DbUint TapHitsColumn = new DbUint(0u, "TapHits", "tap_hits", true, true, false, false, false);

	protected DbFloat TapHitPercentageColumn = new DbFloat(0f, "TapHitPercentage", "tap_hit_percentage", true, true, false, false, false);

	protected DbFloat LateTimingColumn = new DbFloat(0f, "LateTiming", "late_timing", true, true, false, false, false);

	protected DbFloat EarlyTimingColumn = new DbFloat(0f, "EarlyTiming", "early_timing", true, true, false, false, false);

	protected DbFloat TimingColumn = new DbFloat(0f, "Timing", "timing", true, true, false, false, false);

	protected DbFloat PlacementColumn = new DbFloat(0f, "Placement", "placement", true, true, false, false, false);

	public DbChartHighScore() : base("ChartHighScore", "chart_high_score")
	{
		AddValue(ChartIdColumn);
		AddValue(GradeColumn);
		AddValue(PointsColumn);
		AddValue(MaxComboColumn);
		AddValue(TapHitsColumn);
		AddValue(TapHitPercentageColumn);
		AddValue(LateTimingColumn);
		AddValue(EarlyTimingColumn);
		AddValue(TimingColumn);
		AddValue(PlacementColumn);
	}

	/// <summary>
	/// chartId is a plain int, not a record link. Update copies the number and resolves no chart.
	/// </summary>
	public int chartId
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

	/// <summary>
	/// The grade is stored as an int and cast back without a check. An unknown value reads back as
	/// that number.
	/// </summary>
	public ChartGrade grade
	{
		get
		{
			return (ChartGrade)GradeColumn.value;
		}
		set
		{
			GradeColumn.value = (int)value;
		}
	}

	public uint points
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

	public uint maxCombo
	{
		get
		{
			return MaxComboColumn.value;
		}
		set
		{
			MaxComboColumn.value = value;
		}
	}

	public uint tapHits
	{
		get
		{
			return TapHitsColumn.value;
		}
		set
		{
			TapHitsColumn.value = value;
		}
	}

	public float tapHitPercentage
	{
		get
		{
			return TapHitPercentageColumn.value;
		}
		set
		{
			TapHitPercentageColumn.value = value;
		}
	}

	public float lateTiming
	{
		get
		{
			return LateTimingColumn.value;
		}
		set
		{
			LateTimingColumn.value = value;
		}
	}

	public float earlyTiming
	{
		get
		{
			return EarlyTimingColumn.value;
		}
		set
		{
			EarlyTimingColumn.value = value;
		}
	}

	public float timing
	{
		get
		{
			return TimingColumn.value;
		}
		set
		{
			TimingColumn.value = value;
		}
	}

	public float placement
	{
		get
		{
			return PlacementColumn.value;
		}
		set
		{
			PlacementColumn.value = value;
		}
	}

	/// <summary>
	/// Update copies all ten columns from src, including the -1 of a score without a chart.
	/// </summary>
	public override void Update(DbChartHighScore src)
	{
		base.Update(src);
		chartId = src.chartId;
		grade = src.grade;
		points = src.points;
		maxCombo = src.maxCombo;
		tapHits = src.tapHits;
		tapHitPercentage = src.tapHitPercentage;
		lateTiming = src.lateTiming;
		earlyTiming = src.earlyTiming;
		timing = src.timing;
		placement = src.placement;
	}
}
