/*
 * A background scene built from child particle systems. Loading stores each system's gravity and
 * start speed so BPM can scale them later, and it splits half of the polygon budget evenly across
 * the systems as a particle cap.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

namespace BackgroundEffect
{
	[AddComponentMenu("BackgroundEffect/Scenes/BackgroundEffectParticles")]
	public class BackgroundEffectParticles : BackgroundEffect
	{
		private ParticleSystem[] particles;
		private float[] gravityModifierCached;
		private float[] startSpeedCached;

		/// <summary>
		/// Scales the stored gravity and start speed, so a BPM of 0 stops emitted particles from
		/// moving. The arrays exist only after LoadAsync.
		/// </summary>
		public override float BPM
		{
			get
			{
				return base.BPM;
			}
			set
			{
				base.BPM = value;

				for (int i = 0; i < particles.Length; ++i)
				{
					particles[i].gravityModifier = gravityModifierCached[i] * value;
					particles[i].startSpeed = startSpeedCached[i] * value;
				}
			}
		}

		public override IEnumerator LoadAsync()
		{
			particles = gameObject.GetComponentsInChildren<ParticleSystem>(true);

			yield return Manager.Instance.StartCoroutine(base.LoadAsync());

			gravityModifierCached = particles.Select(x => x.gravityModifier).ToArray();
			startSpeedCached = particles.Select(x => x.startSpeed).ToArray();

			// For example, MobileLow's budget of 30000 with three systems gives 30000 / 3 / 2 =
			// 5000 particles each.
			int count = Manager.PolygonsBudget / particles.Length / 2;
			for (int i = 0; i < particles.Length; ++i)
			{
				particles[i].maxParticles = count;
			}
		}
	}
}
