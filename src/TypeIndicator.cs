/*
 * Marks a note as Hold or Follow with a sprite, and keeps that sprite's alpha matched to the
 * note's FadeAlpha. Init must run first: it stores the note, scales the object from the playspace
 * setting and picks the sprite. Update then reapplies the alpha each frame while a note is set.
 */
using UnityEngine;

public class TypeIndicator : MonoBehaviour
{
    public Sprite HoldSprite;
    public Sprite FollowSprite;
    
    public SpriteRenderer Renderer;
    private Note Parent;
    private Color color_inst;
    private Color MyColor = Color.white;


    public void Init(Note parent)
    {
        Parent = parent;

        if (Parent == null)
        {
            return;
        }

        float NoteHelperScale = Parent.ParentPlayspace.TypeIndicatorScale;
        transform.localScale = new Vector3(NoteHelperScale, NoteHelperScale, 1f);

        // The struct field starts as all zero, so its colour is set to white once here; after that
        // only alpha changes.
        color_inst.r = 1;
        color_inst.g = 1;
        color_inst.b = 1;

        HandleAlpha();

        switch (Parent.NoteType)
        {
            case Tap.EType.Hold:
                Renderer.enabled = true;
                Renderer.sprite = HoldSprite;
                break;

            case Tap.EType.Follow:
                Renderer.enabled = true;
                Renderer.sprite = FollowSprite;
                break;
            default:
                Renderer.enabled = false;
                Renderer.sprite = null;
                break;
        }
    }

    public void Update()
    {
        if (Parent != null)
        {
            HandleAlpha();
        }
    }

    private void HandleAlpha()
    {
        color_inst.a = Parent.FadeAlpha;
        Renderer.color = color_inst;
    }
}
