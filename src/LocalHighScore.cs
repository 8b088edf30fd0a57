using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary> Structure to hold a local high score. </summary>
[Serializable]
public struct LocalHighScore
{
	/// <summary> The chart. </summary>
	[NonSerialized]
	public Chart chart;

	/// <summary> The grade. </summary>
	public ChartGrade grade;

	/// <summary> The points. </summary>
	public ObscuredUInt points;

	/// <summary> The player identifier. </summary>
	public ObscuredInt userId;

	/// <summary> The username. </summary>
	public ObscuredString username;

	/// <summary> The flag. </summary>
	public Country.Code flag;

	/// <summary> True when the local high score is a temp score from a practice mode. </summary>
	[NonSerialized]
	public bool temp;

	/// <summary> The scoring version. </summary>
	public ObscuredUInt scoringVersion;

	/// <summary> Resets this object. </summary>
	public void Reset()
	{
		// chart and temp are NonSerialized, so a deserialized record has a null chart and temp
		// false. Reset gives the name "Guest" and flag WD instead of empty values.
		chart = null;
		grade = ChartGrade.NA;
		points = 0;
		userId = 0;
		username = "Guest";
		flag = Country.Code.WD;
		temp = false;
		scoringVersion = 0;
	}
}
