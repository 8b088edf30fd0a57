/*
 * Spawns a randomly colored cube under Container each time this object's tap gesture is
 * recognized, offset two units along the surface normal at the tap's hit point.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Behaviors;

public class Spawner : MonoBehaviour
{

	public Transform CubePrefab;
	public Transform Container;
	public float Scale = 0.5f;

	private void Start()
	{
		GetComponent<TapGesture>().StateChanged += OnTapStateChanged;
	}

	private void OnTapStateChanged(object sender,TouchScript.Events.GestureStateChangeEventArgs e)
	{
		RaycastHit h;
		
		// Other state changes, such as a began or failed tap, are ignored.
		if (e.State == Gesture.GestureState.Recognized) {
			TapGesture gesture = (TapGesture)sender;
			
			bool hitTest = gesture.GetTargetHitResult(out h);
			
			Color c = new Color(Random.value, Random.value, Random.value);
			Transform t = (Instantiate(CubePrefab) as Transform);
			t.parent = Container;
			t.name = "Cube";
			// Scales relative to the prefab's own x scale, so a prefab scaled 2 with Scale 0.5
			// becomes uniformly 1.
			t.localScale = Vector3.one * Scale * t.localScale.x;
			t.position = h.point + h.normal * 2;
			t.renderer.material.color = c;
		}
	}
}
