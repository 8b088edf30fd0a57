// Stand-in for the Unity 4 engine: the particle components (the legacy ParticleEmitter and the
// ParticleSystem) as plain data: emitting counts particles, a system lives for its duration.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public int particleCount { get; private set; }

		public void Emit() { particleCount++; }
	}

	public class ParticleSystem : Component
	{
		class Clock
		{
			public float PlayedAt = Time.time;
			public bool Playing = true;
		}

		// Read-only, so a clone made by Instantiate starts its own clock, as an instance plays on awake.
		readonly Clock m_Clock = new Clock();

		public float duration { get; set; } = 5f;
		public bool loop { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float gravityModifier { get; set; }
		public int maxParticles { get; set; } = 1000;

		/// <summary>A system is alive while it plays and for the lifetime of its last particles.</summary>
		public bool IsAlive()
		{
			return m_Clock.Playing && (loop || Time.time - m_Clock.PlayedAt < duration + startLifetime);
		}
	}
}
