/*
 * Relays input on this object to its owning Note. Tap gesture state changes and raycast presses
 * are forwarded unchanged, so ParentNote must be assigned before either arrives.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using TouchScript.Events;


#region Attributes

[RequireComponent(typeof(SimpleTapGesture))]

#endregion
public class NoteTouch : MonoBehaviour 
{

    public Note ParentNote;


	// Use this for initialization
	void Start () 
    {
		GetComponent<SimpleTapGesture>().StateChanged += HandleTap;
	}

    public void HandleTap(object sender, GestureStateChangeEventArgs e)
    {
        ParentNote.HandleTap(sender,e);
    }
   
	public void Pressed (RaycastHit hit)
	{
        ParentNote.Pressed(hit);
	}
}
