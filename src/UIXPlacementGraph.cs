using UnityEngine;

public class UIXPlacementGraph : MonoBehaviour
{
	public UILabel PlacementLabel;

	public UISprite FillSprite;

	/// <summary>
	/// The placement is the share of players beaten, from 0 to 1; the fill shows it.
	/// </summary>
	public void Set(float placement, string text)
	{
		FillSprite.fillAmount = placement;
		PlacementLabel.text = text;
	}
}
