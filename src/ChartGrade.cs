/// <summary>
/// The grade of a played chart, from none and failed up to six stars; stored and compared as an int.
/// </summary>
public enum ChartGrade
{
	NA = 0,
	Failed,
	D,
	C,
	B,
	A,
	UniStar,
	DuStar,
	TriStar,
	QuadStar,
	QuintStar,
	HexStar,
}
