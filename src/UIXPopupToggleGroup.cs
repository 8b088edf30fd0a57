using UnityEngine;

/// <summary>
/// A popup of labeled toggles bound, in order, to the toggles of a TglGroup.
/// </summary>
public class UIXPopupToggleGroup : UIXBehavior
{
	public UIXLabeledToggle[] Toggles;

	public void Bind(TglGroup group)
	{
		for (int i = 0; i < Toggles.Length; i++)
		{
			Toggles[i].Bind(group != null && i < group.Toggles.Length ? group.Toggles[i] : null);
		}
	}
}
