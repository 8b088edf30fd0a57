/// <summary>
/// One condition of an award: the tracked value (counted on the client or on the server), how it is
/// compared and the threshold it is compared with.
/// </summary>
public class DbAwardPredicate : DbRecord<DbAwardPredicate>
{
	protected DbInt TrackerColumn = new DbInt(0, "Tracker", "tracker", true, true, false, false, false);

	protected DbInt ServerTrackerColumn = new DbInt(0, "ServerTracker", "server_tracker", true, true, false, false, false);

	protected DbInt ComparisonMethodColumn = new DbInt(0, "ComparisonMethod", "comparison_method", true, true, false, false, false);

	protected DbFloat ThresholdColumn = new DbFloat(0f, "Threshold", "threshold", true, true, false, false, false);

	/// <summary>
	/// A predicate always stores both tracker columns. Both default to 0, and this class does not
	/// decide which one applies.
	/// </summary>
	public DbAwardPredicate() : base("AwardPredicate", "award_predicate")
	{
		AddValue(TrackerColumn);
		AddValue(ServerTrackerColumn);
		AddValue(ComparisonMethodColumn);
		AddValue(ThresholdColumn);
	}

	/// <summary>
	/// The casts here and below do not check the value. An int with no enum member reads back as
	/// that number.
	/// </summary>
	public AwardPredicate.ClientSideTracker Tracker
	{
		get
		{
			return (AwardPredicate.ClientSideTracker)TrackerColumn.value;
		}
		set
		{
			TrackerColumn.value = (int)value;
		}
	}

	public AwardPredicate.ServerSideTracker ServerTracker
	{
		get
		{
			return (AwardPredicate.ServerSideTracker)ServerTrackerColumn.value;
		}
		set
		{
			ServerTrackerColumn.value = (int)value;
		}
	}

	public AwardPredicate.ComparisonMethod ComparisonMethod
	{
		get
		{
			return (AwardPredicate.ComparisonMethod)ComparisonMethodColumn.value;
		}
		set
		{
			ComparisonMethodColumn.value = (int)value;
		}
	}

	public float Threshold
	{
		get
		{
			return ThresholdColumn.value;
		}
		set
		{
			ThresholdColumn.value = value;
		}
	}

	/// <summary>
	/// All four values are copied from src. There are no links or child lists to carry.
	/// </summary>
	public override void Update(DbAwardPredicate src)
	{
		base.Update(src);
		Tracker = src.Tracker;
		ServerTracker = src.ServerTracker;
		ComparisonMethod = src.ComparisonMethod;
		Threshold = src.Threshold;
	}
}
