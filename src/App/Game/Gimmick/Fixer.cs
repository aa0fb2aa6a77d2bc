/*
 * Every late update, sets the detector's local rotation to the inverse of this object's world
 * rotation, so the two cancel when the detector is a direct child, and optionally pins this object
 * to z = 0.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using LansaNo.Ext;
/// <summary>	エニミー	</summary>
using Enemy = LansaNo.App.Game.Enemy;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>検出器起点固定</summary>
	public class Fixer : MonoBehaviour
	{
		/// <summary>検出器</summary>
		[SerializeField]
		private Transform _Detection;
		[SerializeField]
		private bool _IsRotation = true;
		[SerializeField]
		private bool _IsPositionZ;

		private void Start()
		{
			this.LateUpdateAsObservable()
			.Subscribe(_ =>
			{
				if (_IsRotation)
				{
					_Detection.localRotation = Quaternion.Inverse(transform.rotation);
				}

				if (_IsPositionZ)
				{
					transform.SetPositionZ(0.0f);
				}
			});
		}
	}
}
