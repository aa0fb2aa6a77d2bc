/*
 * Pool of Holder objects driven by Param, built from the prefab assigned in the inspector.
 */
using UnityEngine;
using LansaNo.Utility;
using UniRx;

namespace LansaNo.App.Pooler
{
    /// <summary>
    /// PoolObject管理
    /// </summary>
    public class Pooler : Pooler<Holder, Param>
	{
		[SerializeField] private GameObject _Prefab;

		protected override GameObject GetPrefab()
		{
			return _Prefab;
		}
	}
}
