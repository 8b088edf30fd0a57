// Stand-in for the Unity 4 engine: AudioClip as plain data (a name, a length and a sample rate; no
// sound), and AudioSource, whose playback position advances with game time.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		public int frequency { get; private set; } = 44100;
		public int channels { get; private set; } = 2;

		/// <summary>A silent clip of the given length.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			// Ignores _3D and stream, which Unity's Create uses. No sample data is kept.
			return new AudioClip { name = name, length = (float)lengthSamples / frequency, channels = channels, frequency = frequency };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		bool m_Playing;
		float m_StartedAt;
		float m_PausedAt = -1f;

		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; }

		public AudioClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; m_Playing = false; m_PausedAt = -1f; }
		}

		public float time
		{
			get
			{
				if (!m_Playing || m_Clip == null || m_Clip.length <= 0f)
				{
					return 0f;
				}
				float t = (m_PausedAt >= 0f ? m_PausedAt : Time.time) - m_StartedAt;
				return loop ? t % m_Clip.length : Mathf.Min(t, m_Clip.length);
			}
			set { m_StartedAt = (m_PausedAt >= 0f ? m_PausedAt : Time.time) - value; }
		}

		public int timeSamples
		{
			get { return m_Clip == null ? 0 : (int)(time * m_Clip.frequency); }
			set { time = m_Clip == null ? 0f : (float)value / m_Clip.frequency; }
		}

		public bool isPlaying
		{
			get { return m_Playing && m_PausedAt < 0f && m_Clip != null && (loop || Time.time - m_StartedAt < m_Clip.length); }
		}

		public void Play()
		{
			if (m_PausedAt >= 0f && m_Playing)
			{
				m_StartedAt += Time.time - m_PausedAt;
			}
			else
			{
				m_StartedAt = Time.time;
			}
			m_PausedAt = -1f;
			m_Playing = true;
		}

		public void Pause()
		{
			if (isPlaying)
			{
				m_PausedAt = Time.time;
			}
		}

		public void Stop()
		{
			m_Playing = false;
			m_PausedAt = -1f;
		}
	}
}
