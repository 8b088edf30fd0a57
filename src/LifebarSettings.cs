/*
 * Holds serializable life-bar tuning values, each kept as an ObscuredFloat so it stays encoded in
 * memory; the class has no logic of its own.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Marking the class serializable lets Unity save these public fields.
/// </summary>
[System.Serializable]
public class LifebarSettings {
	public ObscuredFloat StartingLife;
	public ObscuredFloat TotalLife;
	public ObscuredFloat MissLifeDrop;
	public ObscuredFloat HitLifeGain;
	public ObscuredFloat PerfectLifeGain;
	public ObscuredFloat TickLifeGain;
	public ObscuredFloat TickLifeDrop;
	public ObscuredFloat MaxLifeDropPerClampInterval;
	public ObscuredFloat LifeDropClampInterval;
}
