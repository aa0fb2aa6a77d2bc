/*
 * Base for pooled one-shot effects. It caches its child particle systems and hides itself in
 * Awake, and each Update while active it checks whether any system is still alive.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.Events;

namespace LansaNo.Core.Effect
{
	public abstract class EffectBase : MonoBehaviour
	{
		protected List<ParticleSystem> _Particles = new List<ParticleSystem>();
		public UnityAction OnFinished { get; set; }

		protected virtual void Awake()
		{
			_Particles = GetComponentsInChildren<ParticleSystem>().ToList();
			gameObject.SetActive(false);
		}

		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
			var isAlive = false;
			_Particles.ForEach(p =>
			{
				if (p.IsAlive(true)) isAlive = true;
			});
			// Once none is alive, OnFinished runs before deactivation so the owner can reclaim the
			// effect. An effect with no particle systems finishes on its first Update.
			if (isAlive == false)
			{
				if (OnFinished != null) OnFinished();
				gameObject.SetActive(false);
			}
		}
	}
}
