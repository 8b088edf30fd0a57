/*
 * Game-side control of the procedural background. Load stores the requested detail level, loads
 * all scenes once, and enables the procedural mode. PlayBackground then picks one eligible style
 * at random, or the one named, switches the Manager to that style's scene and tints it. While a
 * style and scene are active, Update sets BPM to 0 during a gameplay pause and to 1 otherwise.
 */
using System;
using UnityEngine;
using BackgroundEffect;


[Serializable]
public class BackgroundEffectStyle
{
	public string Name;
	public bool AllowOverrideSelf = false;
	public bool OnlyDefaultColor = false;
	public bool DisabledLOD = false;
	public bool LowLOD = false;
	public bool MediumLOD = false;
	public bool HighLOD = false;
	public bool VeryHighLOD = false;

	public Manager.Scene Background = Manager.Scene.None;
	public bool AllowAsRandom = true;
}


public class BackgroundEffectMgr : SubSystem<BackgroundEffectMgr>
{
	public Camera[] FullScreenFXCameras;
	public BackgroundEffectStyle[] Styles;
	private BackgroundEffectStyle CurrentStyle;
	public Color _disabledColor = Color.blue;
	private bool UseProceduralBackground = false;
	private bool _isLoaded = false;
	private bool _needToActivateCameras = true;
	private Manager.LevelOfDetail defaultLOD = Manager.LevelOfDetail.MobileLow;

	public delegate void LoadCompleteEvent();
	public LoadCompleteEvent OnLoadComplete;

	public bool IsLoaded
	{
		get { return _isLoaded; }
		protected set { _isLoaded = value; }
	}

	public bool ChangeColor()
	{
		if (IsLoaded)
		{
			if (CurrentStyle != null && !CurrentStyle.OnlyDefaultColor)
			{
				Manager.SelectionScene.Color = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
				return true;
			}
		}

		return false;
	}
	/// <summary>
	/// Returns the random color that PlayBackground stores on every call, including calls made
	/// while procedural mode is off.
	/// </summary>
	public Color GetCurrentColor()
	{
		return _disabledColor;
	}

	public bool PlayBackground(string targetStyle = null)
	{
		_disabledColor = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);

		if (UseProceduralBackground)
		{
			// Cameras are enabled on the first play after Load or Unload; Unload re-arms the flag.
			if (_needToActivateCameras)
			{
				foreach (var c in FullScreenFXCameras)
				{
					c.enabled = true;
				}
				_needToActivateCameras = false;
			}
		}
		if (!UseProceduralBackground) return false;

		BackgroundEffectStyle lastFind = null;
		float CounterActive = 0;

		foreach (BackgroundEffectStyle Style in Styles)
		{

			// Random picks skip styles not allowed as random and, unless it allows overriding
			// itself, the current style.
			if (targetStyle == null && !Style.AllowAsRandom) continue;
			if (targetStyle == null && CurrentStyle == Style && !Style.AllowOverrideSelf) continue;

			if (targetStyle != null && string.Compare(targetStyle, Style.Name, true) != 0) continue;


			// Only the LOD stored by Load is checked against the style's matching flag;
			// DisabledLOD plays no part here.
			if (!(defaultLOD == Manager.LevelOfDetail.MobileLow && Style.LowLOD ||
                defaultLOD == Manager.LevelOfDetail.MobileNormal && Style.MediumLOD ||
                defaultLOD == Manager.LevelOfDetail.MobileHigh && Style.HighLOD ||
				defaultLOD == Manager.LevelOfDetail.Standalone && Style.VeryHighLOD)) continue;


			// Reservoir sampling: the k-th eligible style replaces the pick with probability 1/k.
			// With three eligible styles, each ends up chosen with a one-in-three chance.
			CounterActive++;

			if (lastFind != null)
			{
				float seen = UnityEngine.Random.Range(0f, 1f);

				if (seen < 1f / CounterActive)
				{
					lastFind = Style;
				}
			}
			else
			{
				lastFind = Style;
			}

		}

		if (lastFind != null)
		{
			CurrentStyle = lastFind;
			Manager.SetScene(lastFind.Background);
			ChangeColor();
			return true;
		}
		else
		{
			return false;
		}
	}


    /// <summary>
    /// The requested level only filters styles, while Manager.LOD is fixed at MobileLow, so budgets
    /// use 30000. Scene loading happens only on the first call; later calls fire OnLoadComplete at
    /// once.
    /// </summary>
    public void Load(Manager.LevelOfDetail lod)
	{
		defaultLOD = lod;
		Manager.LOD = Manager.LevelOfDetail.MobileLow;

		if(IsLoaded)
		{
			if(OnLoadComplete!=null) OnLoadComplete();	
		}
		else
		{
			Manager.LoadAll(delegate
			{
				Manager.SetScenes(null);
				IsLoaded = true;
				if (OnLoadComplete != null) OnLoadComplete();
			});
		}
		UseProceduralBackground = true;
    }

	public void Unload()
	{
		foreach (var c in FullScreenFXCameras)
		{
			c.enabled = false;
		}
		_needToActivateCameras = true;
		// SetScene with None disables the current scene and enables none.
		Manager.SetScene(Manager.Scene.None);
		UseProceduralBackground = false;
	}

	protected override BackgroundEffectMgr GetInstance()
	{
		return this;
	}

	void Update()
	{
		// BPM 0 freezes the scene clock and particle motion while the game is paused.
		if (CurrentStyle.NotNull() && Manager.SelectionScene.NotNull())
		{
			if(GameplayMgr.Instance.IsPaused)
				Manager.SelectionScene.BPM = 0f;
			else
				Manager.SelectionScene.BPM = 1f;
		}
	}
}
