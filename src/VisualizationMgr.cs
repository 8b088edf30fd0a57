using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays what a chart's background events ask for during a round: the background scenes of the
/// BackgroundEffectMgr, tutorial text, announcer cues and the tutorial lifebar.
/// </summary>
public class VisualizationMgr : SubSystem<VisualizationMgr>
{
	private const string RandomBackground = "random";

	private readonly List<string> _backgroundNames = new List<string>();
	private bool _chartNamesBackgrounds;

	/// <summary>
	/// The tutorial text on show, or empty.
	/// </summary>
	public string TutorialText { get; private set; }

	/// <summary>
	/// Whether the lifebar is shown; a tutorial chart can turn it off and on again.
	/// </summary>
	public bool IsLifebarEnabled { get; private set; }

	public float CurrentBeat { get; private set; }

	public float CurrentBps { get; private set; }

	protected override void OnInitialized()
	{
		base.OnInitialized();
		TutorialText = string.Empty;
		IsLifebarEnabled = true;
	}

	/// <summary>
	/// Forgets the backgrounds of the previous chart.
	/// </summary>
	public void Reset()
	{
		_backgroundNames.Clear();
		_chartNamesBackgrounds = false;
		TutorialText = string.Empty;
		IsLifebarEnabled = true;
	}

	public void AddBackgroundEvent(string name)
	{
		if (!_backgroundNames.Contains(name))
		{
			_backgroundNames.Add(name);
		}
	}

	/// <summary>
	/// Decides, once the chart's events are read, whether the chart picks its own backgrounds.
	/// </summary>
	public void PrepareBackgrounds()
	{
		_chartNamesBackgrounds = _backgroundNames.Count > 0;
	}

	/// <summary>
	/// Starts a round: a chart without background events gets a random background.
	/// </summary>
	public void Startup()
	{
		CurrentBeat = 0.0f;
		CurrentBps = 0.0f;
		if (!_chartNamesBackgrounds && SubSystem<BackgroundEffectMgr>.Instance != null)
		{
			SubSystem<BackgroundEffectMgr>.Instance.PlayBackground();
		}
	}

	public void End()
	{
		TutorialText = string.Empty;
		IsLifebarEnabled = true;
	}

	public void Tick(float beat, float bps)
	{
		CurrentBeat = beat;
		CurrentBps = bps;
	}

	public void PlayBackgroundEvent(BackgroundEvent backgroundEvent)
	{
		switch (backgroundEvent.Type)
		{
			case BackgroundEvent.EventType.General:
				if (SubSystem<BackgroundEffectMgr>.Instance != null)
				{
					bool random = string.Compare(backgroundEvent.Name, RandomBackground, true) == 0;
					SubSystem<BackgroundEffectMgr>.Instance.PlayBackground(random ? null : backgroundEvent.Name);
				}
				break;
			case BackgroundEvent.EventType.Text:
				ShowTutorial(backgroundEvent.TextMsg);
				break;
			case BackgroundEvent.EventType.TextClear:
				ClearTutoiral();
				break;
			case BackgroundEvent.EventType.AnnoncerCue:
				PlayAnnouncerCue(EventValue(backgroundEvent));
				break;
			case BackgroundEvent.EventType.TutorialLifebar:
				string value = EventValue(backgroundEvent);
				IsLifebarEnabled = value == "1" || string.Compare(value, "true", true) == 0;
				break;
		}
	}

	public void ShowTutorial(string text)
	{
		TutorialText = text ?? string.Empty;
	}

	public void ClearTutoiral()
	{
		TutorialText = string.Empty;
	}

	private static string EventValue(BackgroundEvent backgroundEvent)
	{
		int separator = backgroundEvent.Name.IndexOf('=');
		return separator >= 0 ? backgroundEvent.Name.Substring(separator + 1) : string.Empty;
	}

	private static void PlayAnnouncerCue(string cueName)
	{
		AnnouncerSFX.Cue cue;
		if (!SubSystem<UserAccountMgr>.Instance.AnnouncerEnabled)
		{
			return;
		}
		if (Enum.TryParse(cueName, true, out cue) || Enum.TryParse(cueName + "Cue", true, out cue))
		{
			SubSystem<AudioMgr>.Instance.Announcer.Play(cue);
		}
	}
}
