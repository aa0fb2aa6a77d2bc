/*
 * Base for pooled objects: the pool calls Activate through IPoolObject. The finish stream fires
 * when a subclass signals it or when the game status becomes Reset.
 */
using UnityEngine;
using LansaNo.Utility;
using UniRx;
using LansaNo.App.Manager;
using LansaNo.Core;

namespace LansaNo.App.Pooler
{
	/// <summary>
	/// PoolObject
	/// </summary>
	public abstract class ObjectBase<T> : MonoBehaviour, IPoolObject<T>
	{
		protected abstract void Activate(T param);

		protected virtual void Start()
		{
			Singleton<GameController>.Instance
				.OnStatusObservable()
				.Where(x => x == GameStatus.Reset)
				.Subscribe(_ => 
				{
					_FinishStream?.OnNext(UniRx.Unit.Default);
				});
		}

		#region IPoolObject
		void IPoolObject<T>.Activate(T param)
		{
			Activate(param);
		}

		protected Subject<Unit> _FinishStream;
		System.IObservable<Unit> IPoolObject<T>.OnFinishStream()
		{
			// Created on first request; a finish or Reset signal raised before then has no subject
			// and is lost.
			return _FinishStream ?? (_FinishStream = new Subject<Unit>());
		}
		#endregion

		protected bool _IsActive;
	}

}
