/// <summary> Infomation about the score. </summary>
public struct ScoreInfo
{
	/// <summary> The Chart. </summary>
	public Chart chart;

	/// <summary> The grade. </summary>
	public ChartGrade grade;

	/// <summary> The percentage. </summary>
	public float pct;

	/// <summary> The points. </summary>
	public uint points;

	/// <summary> The maximum combo. </summary>
	public uint maxCombo;

	/// <summary> The tap hits. </summary>
	public uint tapHits;

	/// <summary> The tap distance. </summary>
	public float tapDist;

	/// <summary> The early timing. </summary>
	public float earlyTiming;

	/// <summary> The late timing. </summary>
	public float lateTiming;

	/// <summary> The timing. </summary>
	public float timing;

	/// <summary> The placement. </summary>
	public float placement;

	/// <summary> The tap hit percentage. </summary>
	public float tapHitPercentage;

	/// <summary> The taps hit perfect. </summary>
	public uint tapsHitPerfect;

	/// <summary> The taps hit good. </summary>
	public uint tapsHitGood;

	/// <summary> The tap missed. </summary>
	public uint tapMissed;

	/// <summary> The tap hit early. </summary>
	public uint tapHitEarly;

	/// <summary> The tap hit late. </summary>
	public uint tapHitLate;

	/// <summary> The tap hit early timing. </summary>
	public float tapHitEarlyTiming;

	/// <summary> The tap hit late timing. </summary>
	public float tapHitLateTiming;

	/// <summary> The points from tap timing. </summary>
	public uint pointsFromTapTiming;

	/// <summary> The points from tap position. </summary>
	public uint pointsFromTapPosition;

	/// <summary> The points possible from tap timing. </summary>
	public uint pointsPossibleFromTapTiming;

	/// <summary> The points possible from tap position. </summary>
	public uint pointsPossibleFromTapPosition;

	/// <summary> Number of hold ticks hits. </summary>
	public uint holdTicksHit;

	/// <summary> Number of hold ticks hit/misses alt. </summary>
	public uint holdTicksHitAlt;

	/// <summary> The hold tick distance. </summary>
	public float holdTickDist;

	/// <summary> Number of hold ticks missed. </summary>
	public uint holdTicksMissed;

	/// <summary> The points from hold tick position. </summary>
	public uint pointsFromHoldTickPosition;

	/// <summary> The points possible from hold tick position. </summary>
	public uint pointsPossibleFromHoldTickPosition;

	/// <summary> The running combo. </summary>
	public uint runningCombo;

	/// <summary> Resets this object. </summary>
	public void Reset()
	{
		// ScoreInfo is a struct, so Reset on a copy, such as one taken from a list indexer or a
		// property, leaves the original unchanged. After Reset, chart is null, grade is NA, and
		// every count, point and timing field is 0.
		chart = null;
		grade = ChartGrade.NA;
		pct = 0;
		points = 0;
		maxCombo = 0;
		tapHits = 0;
		tapDist = 0;
		earlyTiming = 0;
		lateTiming = 0;
		timing = 0;
		placement = 0;
		tapHitPercentage = 0;
		tapsHitPerfect = 0;
		tapsHitGood = 0;
		tapMissed = 0;
		tapHitEarly = 0;
		tapHitLate = 0;
		tapHitEarlyTiming = 0;
		tapHitLateTiming = 0;
		pointsFromTapTiming = 0;
		pointsFromTapPosition = 0;
		pointsPossibleFromTapTiming = 0;
		pointsPossibleFromTapPosition = 0;
		holdTicksHit = 0;
		holdTicksHitAlt = 0;
		holdTickDist = 0;
		holdTicksMissed = 0;
		pointsFromHoldTickPosition = 0;
		pointsPossibleFromHoldTickPosition = 0;
		runningCombo = 0;
	}
}
