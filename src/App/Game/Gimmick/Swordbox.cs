/*
 * Knife box built on Attacker with a contact hit parameter. On the first hit whose collider
 * belongs to a living Provider, it launches every knife. Each knife becomes dynamic and gets an
 * instant velocity along its forward axis.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using LansaNo.App.Game.Collision;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>
	/// ギミック：Swordboxx(ナイフが飛び出す箱)
	/// </summary>
	public class Swordbox : Attacker
	{
		/// <summary>
		/// ナイフ
		/// </summary>
		[SerializeField]
		private List<Rigidbody> _Knifes = default;
		/// <summary>
		/// 飛んでいくパワー
		/// </summary>
		[SerializeField]
		private float _Power = 5.0f;
		/// <summary>
		/// 検出範囲
		/// </summary>
		[SerializeField]
		private Vector3 _DetectSize = default;

		protected override void Start()
		{
			_Param = new HitParam()
			{
				Type = DamageType.Contact,
			};
			base.Start();

			Actor.Provider prov = null;
			_HitStream
				.Do(x =>
				{
					prov = x.GetComponentInParent<Actor.Provider>();
				})
				.Where(_ => prov != null)
				.Where(_ => prov.IsAlive)
				.Take(1)
				.Subscribe(_ =>
				{
					_Knifes.ForEach(x =>
					{
						x.isKinematic = false;
						x.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
						// VelocityChange ignores mass, so a power of 5 gives each knife 5 units
						// per second along its forward axis.
						x.AddForce(x.transform.forward * _Power, ForceMode.VelocityChange);
					});
				});
		}
	}
}
