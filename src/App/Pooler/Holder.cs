/*
 * Pooled object that forwards each activation's Param to subscribers of ActivateObservable and
 * lets its owner raise the finish signal through IHolder.Finish.
 */
using UniRx;
using UnityEngine;

namespace LansaNo.App.Pooler
{
    /// <summary>
    /// PoolObject紐木づけ解除
    /// </summary>
    public class Holder : ObjectBase<Param>, IHolder
	{
		#region UnityEvent
		protected override void Activate(Param param)
		{
			// The subject is created lazily, so activations made before anyone asked for
			// ActivateObservable are dropped.
			_ActivateStream?.OnNext(param);
		}
		#endregion

		#region IHolder
		System.IObservable<Param> IHolder.ActivateObservable()
		{
			return _ActivateStream ?? (_ActivateStream = new Subject<Param>());
		}

		void IHolder.Finish()
		{
			_FinishStream?.OnNext(UniRx.Unit.Default);
		}
		#endregion

		private Subject<Param> _ActivateStream;
	}

}
