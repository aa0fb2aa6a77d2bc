/*
 * Each late update, turns the rigidbody to face its velocity while it is moving and not kinematic,
 * keeping its current up; a stop notification from an IRigidbodyStop on this object ends this
 * permanently.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>速度方向に回転</summary>
	public class LookAtVelocity : MonoBehaviour
	{
		[SerializeField]
		private Rigidbody _Rigid;

		private void Start()
		{
			var dispose = this.LateUpdateAsObservable()
			.Where(_ => !_Rigid.isKinematic)
			.Where(_ => _Rigid.velocity.sqrMagnitude > 0f)
			.Subscribe(_ =>
			{
				_Rigid.transform.LookAt(_Rigid.transform.position + _Rigid.velocity, _Rigid.transform.up);
			});

			var iStop = GetComponent<IRigidbodyStop>();
			if (iStop == null)
			{
				return;
			}

			iStop.OnObservable()
			.Take(1)
			.Subscribe(_ =>
			{
				dispose.Dispose();
			});
		}
	}
}
