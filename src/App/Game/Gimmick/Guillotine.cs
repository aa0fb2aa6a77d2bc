/*
 * On the first hit the blade's joint is removed, the blade is reparented beside this object and
 * launched downward, and the deadly object stays active until the blade lands on a mostly
 * upward-facing surface. One frame after start the root body becomes kinematic unless a FixedJoint
 * holds it, and the rope-cut notification unfreezes its rotation.
 */
using UnityEngine;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using LansaNo.Ext;
using LansaNo.App.Game.Collision;
using LansaNo.App.Game.Rope;
/// <summary>	エニミー	</summary>
using Enemy = LansaNo.App.Game.Enemy;

namespace LansaNo.App.Game.Gimmick
{
	public class Guillotine : Attacker, ICutRope
	{
		[SerializeField]
		private Rigidbody _Blade;
		[SerializeField]
		private GameObject _Dead;

		/// <summary>	落下する力	</summary>
		[SerializeField]
		private float _InitPower = 10.0f;
		private Rigidbody _RigidbodyRoot;

		protected override void Start()
		{
			_Param = new Collision.HitParam()
			{
				Type = DamageType.Contact
			};
			base.Start();

			_HitStream.Take(1).Subscribe(_ =>
			{
				/// ジョイント除去
				var pJoint = _Blade.GetComponent<Joint>();
				if (pJoint == null)
				{
					// Take(1) has already consumed this hit, so a blade without a joint is never
					// launched.
					return;
				}
				Destroy(pJoint);
				_Blade.transform.parent = transform.parent;

				/// 発射
				_Blade.AddForce(Vector3.down * _InitPower, ForceMode.VelocityChange);
				_Dead.SetActive(true);

				/// 地面
				_Blade.OnCollisionEnterAsObservable()
				.Where(x => x.contacts.Any(y => Vector3.Dot(y.normal, Vector3.up) > 0.5f))
				.Take(1)
				.Subscribe(__ => _Dead.SetActive(false));
			});

			/// rigidbody
			_RigidbodyRoot = GetComponent<Rigidbody>();
			_Dead.SetActive(false);

			/// 固定フレーム
			Observable.ReturnUnit()
			.DelayFrame(1)
			.Subscribe(_ => _RigidbodyRoot.isKinematic = (GetComponent<FixedJoint>() == null))
			.AddTo(this);
		}

		void ICutRope.Notification()
		{
			_RigidbodyRoot.freezeRotation = false;
		}
	}
}
