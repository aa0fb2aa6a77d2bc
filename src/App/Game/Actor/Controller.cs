/*
 * Runs the actor's status and action-status transitions and reacts when its rope is cut. Awake
 * wires the subscriptions: a human goes from Init to Caught one frame later, zero vitality means
 * Dead, a human's death ends the game, and IsPlayable mirrors whether the game is in Play.
 * ICutRope.Notification feeds a private subject, which frees the actor only while it is caught and
 * has no FixedJoint.
 */
using UnityEngine;
using UniRx;
using LansaNo.Core;
using LansaNo.App.Manager;
using LansaNo.App.Game.Rope;



namespace LansaNo.App.Game.Actor
{
	public class Controller : MonoBehaviour, ICutRope
	{
		protected Provider _Prov;
		private Subject<Unit> _StreamCutRope = new Subject<Unit>();


		protected virtual void Awake()
		{
			var game = Singleton<GameController>.Instance;			
			_Prov = GetComponent<Provider>();
			if (_Prov.IsHuman)
			{
				_Prov.SetStatus(Status.Init);
			}


			game.OnStatusObservable()
				.Subscribe(x =>
				{
					_Prov.IsPlayable = x == GameStatus.Play;
				});

			
			_Prov.OnStatusObservable
				.Where(_=>_Prov.IsHuman)
				.Where(x => x == Status.Init)
				.DelayFrame(1)
				.Subscribe(_ =>
				{
					_Prov.SetStatus(Status.Caught);
				});

			
			_Prov.OnStatusObservable
				.Where(_ => _Prov.IsHuman)
				.Where(x=>x==Status.Dead)
				.Subscribe(_ =>
				{
					game.SetStatus(GameStatus.GameOver);
				});


			_Prov.OnVitalityObservable
				.Where(x=> x <= 0)
				.Subscribe(_=>
				{
					_Prov.SetStatus(Status.Dead);
				});


			_Prov.OnActionStatusObservable
				.Where(x => x == ActionStatus.Caught)
				.Where(_ => _Prov.IsHuman)
				.Subscribe(_ =>
				{
					_Prov.Rigid.freezeRotation = true;
					transform.rotation = Quaternion.Euler(17f, 180f, 0f);
				});

			_StreamCutRope
				.Where(_ => _Prov.IsCaught)
				.Where(_ => this.GetComponent<FixedJoint>() == null)
				.Subscribe(_ =>
				{
					transform.rotation = Quaternion.Euler(0f, 180f, 0f);
					_Prov.Rigid.angularVelocity = Vector3.zero;
					_Prov.SetStatus(Status.Fine);
					_Prov.SetActionStatus(ActionStatus.Air);
				});

			
			_Prov.OnActionStatusObservable
				.Where(x => x == ActionStatus.Ground)
				.DelayFrame(1)
				.Subscribe(_ =>
				{
					OnLanding();
				})
				.AddTo(this);

			_Prov.OnActionStatusObservable
				.Where(x => x == ActionStatus.Jump)
				.DelayFrame(1)
				.Where(_ => _Prov.GetActionStatus == ActionStatus.Jump)
				.Subscribe(_ =>
				{
					_Prov.SetActionStatus(ActionStatus.Air);
					_Prov.IsGrounded = false;
				});


			_Prov.OnActionStatusObservable
				.Where(x => x == ActionStatus.Air)
				.Subscribe(_ =>
				{
					_Prov.Rigid.constraints |= RigidbodyConstraints.FreezeRotationX;
				});
		}



		void ICutRope.Notification()
		{
			_StreamCutRope.OnNext(Unit.Default);
		}


		/// <summary>
		/// Default landing: stops motion, clears the physics material, allows rotation except about
		/// X, removes the FixedJoint and switches to Move; subclasses may override.
		/// </summary>
		protected virtual void OnLanding()
		{
				_Prov.Rigid.velocity = Vector3.zero;
				_Prov.Collider.material = null;
				_Prov.Rigid.freezeRotation = false;
				_Prov.Rigid.constraints |= RigidbodyConstraints.FreezeRotationX;
				Destroy(this.GetComponent<FixedJoint>());
				_Prov.SetActionStatus(ActionStatus.Move);
		}
	}
}
