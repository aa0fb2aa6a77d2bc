/*
 * Builds a death-type hit carrying this object's attribute, or 0 without one, before the base
 * start; on each hit, once it has no joint and _IsKilled is set, it swaps colliders, frees its
 * rigidbody and kicks it into a spin.
 */
using UnityEngine;
using UniRx;
using LansaNo.Ext;
using LansaNo.App.Game.Collision;
/// <summary>	エニミー	</summary>
using Enemy = LansaNo.App.Game.Enemy;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>	スパイクボール	</summary>
	public class Gizaball : Attacker
	{
		[SerializeField]
		private Collider _Dead;
		[SerializeField]
		private Collider _Body;
		[SerializeField]
		private Collider _Body2;

		protected override void Start()
		{
			_Param = new HitParam()
			{
				Type = DamageType.Death,
				Attr = GetComponent<IAttribute>()?.Attr() ?? 0,
			};
			base.Start();

			_HitStream.Subscribe(x =>
			{
				var enemy = x.GetComponentInParent<LansaNo.App.Game.Actor.Provider>();

				if (GetComponent<Joint>() == null && _IsKilled)
				{
					_Dead.enabled = false;
					if (_Body != null) { _Body.enabled = false; }
					if (_Body2 != null) { _Body2.enabled = true; }
					Rigidbody rbd = GetComponent<Rigidbody>();
					rbd.constraints = RigidbodyConstraints.None;
					// The 10-degree tilt and impulse torque about x start it rolling.
					rbd.rotation = rbd.rotation * Quaternion.Euler(10, 0, 0);
					rbd.AddTorque(10, 0, 0, ForceMode.Impulse);
				}
			});
		}
	}
}
