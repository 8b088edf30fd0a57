// Stand-in for the NGUI kit: the drawn widgets (UIWidget, UILabel, UISprite, UITexture) as the values
// the views give them; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	Color m_Color = Color.white;

	public Color color { get { return m_Color; } set { m_Color = value; } }
	public float alpha { get { return m_Color.a; } set { m_Color.a = value; } }
	public int width { get; set; } = 100;
	public virtual int minWidth { get { return 2; } }

	/// <summary>NGUI sizes the widget to its source image; the stand-in has no images, so the size stays.</summary>
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text { get; set; } = "";
	public Color effectColor { get; set; } = Color.black;
}

public class UISprite : UIWidget
{
	float m_FillAmount = 1f;

	public string spriteName { get; set; }
	public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
}
