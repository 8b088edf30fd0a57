using UnityEngine;

/// <summary>
/// The three colours of a note: the base colour of its centre, the hue of its rings and the hot
/// colour of its flash.
/// </summary>
public struct NoteColor
{
	public Color BaseColor { get; private set; }
	public Color HueColor { get; private set; }
	public Color HotColor { get; private set; }

	public NoteColor(Color baseColor, Color hueColor, Color hotColor)
	{
		BaseColor = baseColor;
		HueColor = hueColor;
		HotColor = hotColor;
	}

	public void Set(NoteColor other)
	{
		BaseColor = other.BaseColor;
		HueColor = other.HueColor;
		HotColor = other.HotColor;
	}

	public void SetBaseColor(Color baseColor)
	{
		BaseColor = baseColor;
	}

	public void InitBaseColor()
	{
		BaseColor = Color.white;
	}
}
