/*
 * Spins a rigidbody about the Z axis. It sets its angular velocity to (0, 0, speed) on every
 * FixedUpdate, so a change from a collision lasts at most one physics step.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>
	/// ギミック：回転物
	/// </summary>
	public class Rotation : MonoBehaviour
	{
		/// <summary>
		/// 回転物
		/// </summary>
		[SerializeField]
		private Rigidbody _Rigid = default;
		/// <summary>
		/// スピード
		/// </summary>
		[SerializeField]
		private float _Speed = -1.0f;

		private void Start()
		{
			var speed = new Vector3(0.0f, 0.0f, _Speed);
			this.FixedUpdateAsObservable()
				.Subscribe(_ =>
				{
					_Rigid.angularVelocity = speed;
				});
		}
	}
}
