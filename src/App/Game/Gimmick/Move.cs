/*
 * On each hit from the inherited hit stream, hands the hitting actor an action toward the target's
 * current position, carrying the hit collider. The serialized range flag picks a Range action
 * instead of Move.
 */
using UniRx;
using UnityEngine;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>
	/// ギミック：Move
	/// </summary>
	public class Move : ActionBase
	{
		[SerializeField]
		private bool _IsRange = default;
		/// <summary>
		/// 対象
		/// </summary>
		[SerializeField]
		private Transform _Target = default;

		/// <summary>
		/// 開始処理
		/// </summary>
		protected override void Start()
		{
			base.Start();
			_HitStream
				.Subscribe(x =>
				{
					x.Act.SetAction(new Actor.ActionData()
					{
						ActionType = _IsRange ? Actor.ActionType.Range : Actor.ActionType.Move,
						TargetPos = _Target.position,
						Collider = x.Coll
					});
				});
		}

		/// <summary>
		/// ギズモ
		/// </summary>
		private void OnDrawGizmos()
		{
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(_Target.position, 0.05f);
		}
	}
}
