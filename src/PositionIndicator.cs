using UnityEngine;

/// <summary>
/// The ring that shows where the next note will be hit. It sits on its note, shrinks from
/// StartScale times the note's size to the note's size over the ShrinkBeats before the note's beat,
/// and dies on that beat. Pooled by the PlaybackSequencer.
/// </summary>
public class PositionIndicator : MonoBehaviour
{
	public float StartScale = 2.0f;
	public float ShrinkBeats = 1.0f;

	private Note _note;
	private float _beat;
	private Transform _cachedTransform;
	private Renderer _renderer;
	private Vector3 _buffer = new Vector3();

	public bool IsDead { get; private set; }

	public void PreCache()
	{
		if (_cachedTransform == null)
		{
			_cachedTransform = transform;
			_renderer = GetComponent<Renderer>();
		}
	}

	public void Init(Note note, float beat)
	{
		PreCache();
		_note = note;
		_beat = beat;
		IsDead = false;
		_cachedTransform.parent = note.CachedTransform.parent;
		Tick(beat - ShrinkBeats, 0.0f);
	}

	public void Tick(float currentBeat, float bps)
	{
		if (_note == null || currentBeat >= _beat)
		{
			IsDead = true;
			if (_renderer != null)
			{
				_renderer.enabled = false;
			}
			return;
		}

		float progress = ShrinkBeats > float.Epsilon ? Mathf.Clamp01((_beat - currentBeat) / ShrinkBeats) : 0.0f;
		float scale = _note.Scale * Mathf.Lerp(1.0f, StartScale, progress);
		Vector3 notePosition = _note.CachedTransform.localPosition;
		_buffer.Set(notePosition.x, notePosition.y, notePosition.z);
		_cachedTransform.localPosition = _buffer;
		_buffer.Set(scale, scale, 1.0f);
		_cachedTransform.localScale = _buffer;
		if (_renderer != null)
		{
			_renderer.enabled = !_note.Limit;
		}
	}

	public void Reset()
	{
		_note = null;
		_beat = 0.0f;
		IsDead = false;
	}
}
