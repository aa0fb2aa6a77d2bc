/*
 * Drives the parameters of a Unity animator from the actor's state, as exposed by the sibling
 * Provider component. Start wraps the provider's animator in a Parameters object, then subscribes
 * to per-frame updates, action-status and status changes and the game status, each setting one or
 * more parameters. After a skin change the wrapper is rebuilt on the next frame in which the
 * object is active, so later writes reach the new animator. Every subscription reads the shared
 * _Param field when it fires rather than capturing one wrapper.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using LansaNo.Core;
using LansaNo.App.Manager;


namespace LansaNo.App.Game.Actor
{
	public class Animator : MonoBehaviour
	{
		/// <summary>
		/// Groups one typed handle per animator parameter, each bound by parameter name to the
		/// given UnityEngine.Animator; int, bool and float handles also get a third value, trigger
		/// handles do not.
		/// </summary>
		protected class Parameters
		{
			public Parameter<int> Caught { get; set; }
			public Parameter<trigger> Release { get; set; }
			public Parameter<trigger> Release2 { get; set; }
			public Parameter<bool> Grounded { get; set; }
			public Parameter<float> MoveSpeed { get; set; }
			public Parameter<bool> Dead { get; set; }
			public Parameter<trigger> Complete { get; set; }
			public Parameter<trigger> Jump { get; set; }


			public Parameters(UnityEngine.Animator anim)
			{
				Caught = new Parameter<int>(anim, "Caught", 0);
				Release = new Parameter<trigger>(anim, "Release");
				Release2 = new Parameter<trigger>(anim, "Release2");
				Grounded = new Parameter<bool>(anim, "Grounded", false);
				MoveSpeed = new Parameter<float>(anim, "MoveSpeed", 0f);
				Dead = new Parameter<bool>(anim, "Dead", false);
				Complete = new Parameter<trigger>(anim, "Complete");
				Jump = new Parameter<trigger>(anim, "Jump");
			}
		}



		protected Animator.Parameters	_Param;


		protected virtual void Start()
		{
			var prov = GetComponent<Provider>();
			var game = Singleton<GameController>.Instance;
			// Set by the skin-change stream and cleared by the Update subscription, so each skin
			// change causes one rebuild, on the first Update while the object is active in the
			// hierarchy.
			var isUpdate = false;
			_Param = new Parameters(prov.Anim);
			// Keeps animator state when the object is disabled, so toggling the actor off and on
			// does not reset its animation.
			prov.Anim.keepAnimatorControllerStateOnDisable = true;
			
			
			this.UpdateAsObservable()
				.Where(_ => isUpdate)
				.Where(_ => this.gameObject.activeInHierarchy)
				.Subscribe(_ =>
				{
					isUpdate = false;
					_Param = new Parameters(prov.Anim);
					prov.Anim.keepAnimatorControllerStateOnDisable = true;
				});

			prov.OnChangedSkinObservable()
				.Subscribe(_ =>
				{
					isUpdate = true;
				});



			// Counts down only while caught: Caught first flips after 1.5 s, then alternates 0 and
			// 1 every random 2–3 s, e.g. 0→1 at 1.5 s, timer 2.4, back to 0 at 3.9 s.
			var caughtTimer = 1.5f;
			this.UpdateAsObservable()
			.Where(_=>prov.IsCaught)
			.Do(_=> caughtTimer -= Time.deltaTime)
			.Where(_=> caughtTimer<=0f)
			.Subscribe(_ =>
			{
				switch (_Param.Caught.Value)
				{
				case 0	:	_Param.Caught.Set(1);	caughtTimer = Random.Range(2.0f,3.0f);	break;
				case 1	:	_Param.Caught.Set(0);	caughtTimer = Random.Range(2.0f,3.0f);	break;
				}
			});



			// A local that is never reset, so Release and Release2 fire only on the first Air
			// status seen while fine.
			var isRelease = false;
			prov.OnActionStatusObservable
				.Where(_=>prov.IsFine)
				.Where(x=>x==ActionStatus.Air)
				.Subscribe(_ =>
				{
					if (!isRelease)
					{
						isRelease = true;
						_Param.Release.Set();
						_Param.Release2.Set();
					}
					_Param.Grounded.Set(false);
				});

			prov.OnActionStatusObservable
				.Where(_=>prov.IsFine)
				.Where(x => x == ActionStatus.Jump)
				.Subscribe(_ =>
				{
					_Param.Jump.Set();
				});

			prov.OnActionStatusObservable
				.Where(_=>prov.IsFine)
				.Where(x=> x==ActionStatus.Ground)
				.Subscribe(_ =>
				{
					// Landing keeps only the yaw and stops any spin, so the actor stands upright.
					transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);
					prov.Rigid.angularVelocity = Vector3.zero;
					_Param.Grounded.Set(true);
				});


			// MoveSpeed is copied every frame only in Move or Warp; in other statuses the
			// parameter keeps its last value.
			this.UpdateAsObservable()
				.Where(_ => prov.IsFine)
				.Where(x => prov.GetActionStatus == ActionStatus.Move)
				.Subscribe(_ =>
				{
					_Param.MoveSpeed.Set(prov.MoveSpeed);
				});

			this.UpdateAsObservable()
				.Where(_ => prov.IsFine)
				.Where(x => prov.GetActionStatus == ActionStatus.Warp)
				.Subscribe(_ =>
				{
					_Param.MoveSpeed.Set(prov.MoveSpeed);
				});


			prov.OnStatusObservable
				.Where(x => x == Status.Dead)
				.Subscribe(_ =>
				{
					_Param.Dead.Set(true);
				});


			game.OnStatusObservable()
				.Where(x => x == GameStatus.Complete)
				.Where(_ => prov.IsHuman)
				.Subscribe(_ =>
				{
					// On game completion a human actor turns to 180° yaw, stops, plays Complete
					// and becomes kinematic so physics no longer moves it.
					transform.rotation = Quaternion.Euler(0f, 180f, 0f);
					prov.MoveSpeed = 0f;
					_Param.MoveSpeed.Set(prov.MoveSpeed);
					_Param.Complete.Set();
					prov.Rigid.collisionDetectionMode = CollisionDetectionMode.Discrete;
					prov.Rigid.isKinematic = true;
				});
		}
	}
}
