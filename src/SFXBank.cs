using System.Reflection;
using UnityEngine;

/// <summary>
/// Base of the components that hold sound cues in public fields. On waking it gives each cue an
/// AudioSource of its own, on a child object named after the field.
/// </summary>
public abstract class SFXBank : MonoBehaviour
{
	protected virtual void Awake()
	{
		foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (!typeof(SoundCue).IsAssignableFrom(field.FieldType))
			{
				continue;
			}
			SoundCue cue = (SoundCue)field.GetValue(this);
			if (cue == null)
			{
				cue = (SoundCue)System.Activator.CreateInstance(field.FieldType);
				field.SetValue(this, cue);
			}
			GameObject holder = new GameObject(field.Name);
			holder.transform.parent = transform;
			AudioSource source = holder.AddComponent<AudioSource>();
			source.playOnAwake = false;
			cue.Attach(source);
		}
	}
}
