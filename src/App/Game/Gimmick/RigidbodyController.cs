using UnityEngine;
using LansaNo.App.Game.Rope;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>
	/// コンポーネント管理
	/// 回転やら高速落下やらDrag係数などを管理する
	/// </summary>
	public class RigidbodyController : MonoBehaviour, ICutRope
	{
		/// <summary>
		/// 設定が有効か
		/// </summary>
		[SerializeField]
		private bool _IsCheckFixed = default;

		/// <summary>
		/// 回転フラグ 有効/無効
		/// </summary>
		[SerializeField]
		private bool _IsFreezeRotation = default;
		/// <summary>
		/// 回転 X
		/// </summary>
		[SerializeField]
		private bool _FreezeRotationX = default;
		/// <summary>
		/// 回転 Y
		/// </summary>
		[SerializeField]
		private bool _FreezeRotationY = default;
		/// <summary>
		/// 回転 Z
		/// </summary>
		[SerializeField]
		private bool _FreezeRotationZ = default;

		/// <summary>
		/// Drag 有効/無効
		/// </summary>
		[SerializeField]
		private bool _IsDrag = default;
		/// <summary>
		/// Drag
		/// </summary>
		[SerializeField]
		private float _Drag = default;

		/// <summary>
		/// AngularDrag 有効/無効
		/// </summary>
		[SerializeField]
		private bool _IsAngularDrag = default;
		/// <summary>
		/// AngularDrag
		/// </summary>
		[SerializeField]
		private float _AngularDrag = default;

		/// <summary>
		/// Runs when a rope is cut. Only groups whose enable flag is set are changed; everything
		/// else keeps the Rigidbody's current values.
		/// </summary>
		void ICutRope.Notification()
		{
			// With the check enabled, an object still held by a FixedJoint keeps all of its
			// settings.
			if (_IsCheckFixed && GetComponent<FixedJoint>() != null)
			{
				return;
			}

			// A Rigidbody must be on this same object.
			var rigid = GetComponent<Rigidbody>();

			// 回転フリーズ設定
			if (_IsFreezeRotation)
			{
				// Each rotation axis is set or cleared on its own, and other bits are kept. For
				// example, FreezePositionZ with only X set becomes FreezePositionZ |
				// FreezeRotationX.
				var origin = rigid.constraints;
				origin = _FreezeRotationX ? origin | RigidbodyConstraints.FreezeRotationX : origin & ~RigidbodyConstraints.FreezeRotationX;
				origin = _FreezeRotationY ? origin | RigidbodyConstraints.FreezeRotationY : origin & ~RigidbodyConstraints.FreezeRotationY;
				origin = _FreezeRotationZ ? origin | RigidbodyConstraints.FreezeRotationZ : origin & ~RigidbodyConstraints.FreezeRotationZ;
				rigid.constraints = origin;
			}

			// Drag設定
			if (_IsDrag)
			{
				rigid.drag = _Drag;
			}

			// AngularDrag設定
			if (_IsAngularDrag)
			{
				rigid.angularDrag = _AngularDrag;
			}
		}
	}
}
