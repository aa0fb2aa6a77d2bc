/*
 * Sticks a flying body to what it hits. The first of three sources wins: a Dead hit, a solid
 * non-ForeWall collider entering the rigidbody, or a stop from a union object. The body is then
 * frozen and the collider is re-sent on its own IRigidbodyStop stream. Next it is parented to an
 * actor or jointed to another rigidbody, then pulled back along its forward axis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using LansaNo.App.Game.Collision;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>
	/// ギミック：くっつく物
	/// </summary>
	public class Sticker : MonoBehaviour, IRigidbodyStop
	{
		/// <summary>
		/// 回転物
		/// </summary>
		[SerializeField]
		private Rigidbody _Rigid = default;
		/// <summary>
		/// くっつける存在
		/// </summary>
		[SerializeField]
		private Dead _Dead = default;

		[SerializeField]
		private float _StickOffsetRateOnActor = 0.3f;
		[SerializeField]
		private float _StickOffsetRateOnEnemy = 0.3f;
		[SerializeField]
		private float _StickOffsetRateOnObject = 0.3f;

		/// <summary>
		/// くっつける対象
		/// </summary>
		[SerializeField]
		private List<GameObject> _UnionObjects = default;

		private Subject<Collider> _StopStream = new();

		private void Start()
		{
			var ignore = AttrUtil.Get(Attr.ForeWall);
			IAttribute attr = null;
			// One funnel, so the Take(1) below acts on whichever source fires first.
			var stickStream = new Subject<Collider>();
			// Actorなどの場合のStopStream
			var actorAttack = _Rigid.OnTriggerEnterAsObservable()
				.Where(x => !x.isTrigger)
				.Do(x =>
				{
					attr = x.GetComponent<IAttribute>();
				})
				.Where(x => attr is null || !AttrUtil.Check(attr.Attr(), ignore));
			_Dead.OnHitObservable()
				.Merge(actorAttack)
				.Subscribe(x => stickStream.OnNext(x));
			// 他オブジェクトからの別途 Complete
			_UnionObjects.ForEach(x =>
			{
				var stop = x.GetComponent<IRigidbodyStop>();
				if(stop is null)
				{
					return;
				}
				// Objects without IRigidbodyStop are skipped. Because this class also exposes one,
				// stops can chain from one sticker to another.
				stop.OnObservable().Subscribe(y => stickStream.OnNext(y));
			});
			stickStream
				.Take(1)
				.Subscribe(x =>
				{
					_Dead.gameObject.SetActive(false);
					_Rigid.collisionDetectionMode = CollisionDetectionMode.Discrete;
					_Rigid.isKinematic = true;
					_StopStream.OnNext(x);

					// くっつく先の情報格納
					var forward = _Rigid.transform.forward;
					var stickCollider = x;
					var isActor = x.GetComponentInParent<Actor.Provider>() != null;
					var offsetRate = _StickOffsetRateOnObject;
					// Actor の場合
					if (isActor)
					{
						// Only enabled, non-trigger colliders qualify. When the hit object has
						// none, its parent's children are searched instead.
						var list = x.GetComponentsInChildren<Collider>()
							.Where(y => y.enabled)
							.Where(y => !y.isTrigger)
							.ToList();
						if(list.Count == 0 && x.transform.parent != null)
						{
							list = x.transform.parent.GetComponentsInChildren<Collider>()
								.Where(y => y.enabled)
								.Where(y => !y.isTrigger)
								.ToList();
						}
						// Picks the smallest squared distance from the body to each collider's
						// closest point, e.g. 0.04 over 0.25, then snaps onto that collider's
						// origin.
						stickCollider = list
							.OrderBy(y => Vector3.SqrMagnitude(y.ClosestPoint(_Rigid.transform.position) - _Rigid.transform.position))
							.First();
						_Rigid.transform.SetParent(stickCollider.transform);
						_Rigid.transform.localPosition = Vector3.zero;

						if(x.GetComponentInParent<Actor.Provider>().Identifier == Actor.Identifier.Actor)
						{
							offsetRate = _StickOffsetRateOnActor;
						}
						else
						{
							offsetRate = _StickOffsetRateOnEnemy;
						}
					}
					// Actor 以外の場合
					else
					{
						var hitRigid = x.GetComponentInParent<Rigidbody>();
						if(hitRigid != null)
						{
							// The body becomes dynamic again so the joint carries it. Without a
							// parent rigidbody it stays kinematic where it stopped.
							_Rigid.gameObject.AddComponent<FixedJoint>().connectedBody = hitRigid;
							_Rigid.isKinematic = false;
						}
					}

					_Rigid.GetComponentInChildren<TrailRenderer>().enabled = false;
					// Zeroing Z keeps the pullback in the XY plane: forward (0.6, 0, 0.8) at rate
					// 0.3 moves the body by (-0.18, 0, 0).
					forward.z = 0.0f;
					_Rigid.transform.position += -forward * offsetRate;
				})
				.AddTo(this);
		}

		IObservable<Collider> IRigidbodyStop.OnObservable()
		{
			return _StopStream;
		}
	}
}
