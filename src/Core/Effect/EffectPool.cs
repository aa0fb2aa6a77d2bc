/*
 * Object pool of effects. Whenever it needs a new instance it instantiates the prefab under the
 * given parent and hands out that copy's EffectBase component.
 */
using UnityEngine;
using System;
using UniRx.Toolkit;

namespace LansaNo.Core.Effect
{
	public class EffectPool : ObjectPool<EffectBase>
	{
		private readonly GameObject _Prefab;
		private readonly Transform _ParentTransform;

		public EffectPool(Transform parentTransform, GameObject prefab)
		{
			_ParentTransform = parentTransform;
			_Prefab = prefab;
		}

		protected override EffectBase CreateInstance()
		{
			var go = UnityEngine.Object.Instantiate(_Prefab);
			go.transform.SetParent(_ParentTransform);
			// Returns null if the prefab has no EffectBase.
			return go.GetComponent<EffectBase>();
		}
	}
}
