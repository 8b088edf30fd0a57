using System;

/// <summary> Information about a point division. </summary>
[Serializable]
public class PointDivision
{
	/// <summary> The seconds off. </summary>
	public float range;

	/// <summary> The points. </summary>
	public int points;
}
