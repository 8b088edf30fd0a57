/*
 * Holds score summaries. One record carries song counts, the list of played charts and five
 * per-difficulty tallies: easy, hard, master, wild and all charts combined. Each tally counts
 * points, charts, grades and star levels. Both structs have a Reset that zeroes their counters,
 * sets average grades to NA and empties the chart list.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


public struct ScoreOverviewData
{
	public bool dataReady;
	public uint songsPlayed;
	public uint totalSongs;

	public DifficultyScoreOverviewData EasyCharts;
	public DifficultyScoreOverviewData HardCharts;
	public DifficultyScoreOverviewData MasterCharts;
	public DifficultyScoreOverviewData WildCharts;

	public DifficultyScoreOverviewData AllCharts;

	public List<Chart> playedCharts;

	public void Reset()
	{
		dataReady = false;
		// These are struct fields, so Reset mutates them in place; if they became properties, each
		// call would reset a temporary copy instead.
		EasyCharts.Reset();
		HardCharts.Reset();
		MasterCharts.Reset();
		WildCharts.Reset();
		AllCharts.Reset();
		// When Null() reports true, a list is created; otherwise the existing list is emptied in
		// place and reused.
		if( playedCharts.Null() )
			playedCharts = new List<Chart>();
		else
			playedCharts.Clear();
		songsPlayed = 0;
		totalSongs = 0;
	}
}

public struct DifficultyScoreOverviewData
{
	public uint totalPoints;

	public uint chartsPlayed;
	public uint totalCharts;
	public ChartGrade avgGrade;

	public uint FailedCount;
	public uint DCount;
	public uint CCount;
	public uint BCount;
	public uint ACount;

	public uint UniStarCount;
	public uint DuStarCount;
	public uint TriStarCount;
	public uint QuadStarCount;
	public uint QuintStarCount;
	public uint HexStarCount;

	public void Reset()
	{
		// NA marks that no average grade has been computed yet.
		avgGrade = ChartGrade.NA;
		totalPoints = 0;
		chartsPlayed = 0;
		totalCharts = 0;
		FailedCount = 0;
		DCount = 0;
		CCount = 0;
		BCount = 0;
		ACount = 0;
		UniStarCount = 0;
		DuStarCount = 0;
		TriStarCount = 0;
		QuadStarCount = 0;
		QuintStarCount = 0;
		HexStarCount = 0;
	}
}
