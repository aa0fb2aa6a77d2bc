using UnityEngine;
using System;
using UniRx.Toolkit;

namespace LansaNo.Core.Effect
{
	public class EffectPool : ObjectPool<EffectBase>
	{
		private readonly GameObject _Prefab;
		private readonly Transform _ParenTransform;

		public EffectPool(Transform parenTransform, GameObject prefab)
		{
			_ParenTransform = parenTransform;
			_Prefab = prefab;
		}

		/// <summary>
		/// The prefab needs an EffectBase on its root, otherwise GetComponent returns null. New
		/// instances live under the given parent.
		/// </summary>
		protected override EffectBase CreateInstance()
		{
			var go = (GameObject)UnityEngine.Object.Instantiate(_Prefab);
			go.transform.SetParent(_ParenTransform);
			return go.GetComponent<EffectBase>();
		}
	}
}
