/*
 * Restarts every cached particle system each time the effect is enabled, such as when it is rented
 * from a pool.
 */
using UnityEngine;

namespace LansaNo.Core.Effect
{
	public class EffectParticle : EffectBase
	{
		void OnEnable()
		{
			_Particles.ForEach(p =>
			{
				p.Play();
			});
		}
	}
}
