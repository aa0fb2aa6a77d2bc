/*
 * Ends the stage at the goal. Each hit hands the hitting actor a Move action to the target and
 * enables the door animator. The action is marked started by its own OnStart, or once the door's
 * Open state has played to the end. Its finish sets the game status to Complete and spawns the
 * ground effect only the first time.
 */
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using LansaNo.App.Manager;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>
	/// ギミック：ゲーム終了(Goal)
	/// </summary>
	public class Goal : ActionBase
	{
		/// <summary>
		/// 対象
		/// </summary>
		[SerializeField]
		private Transform _Target = default;
		/// <summary>
		/// 扉
		/// </summary>
		[SerializeField]
		private Animator _AnimDoor = default;

		/// <summary>
		/// 開始処理
		/// </summary>
		protected override void Start()
		{
			base.Start();
			// The door stays disabled, keeping its state, until the first hit.
			_AnimDoor.enabled = false;
			_AnimDoor.keepAnimatorControllerStateOnDisable = true;
			var isEft = false;
			_HitStream
				.Subscribe(x =>
				{
					var data = new Actor.ActionData()
					{
						ActionType = Actor.ActionType.Move,
						TargetPos = _Target.position
					};
					data.OnStart = () => data.IsStarted = true;
					data.OnFinished = () =>
					{
						GameController.Instance.SetStatus(GameStatus.Complete);
						if (!isEft)
						{
							isEft = true;
							EffectManager.Instance.Activate(EffectType.GoalGround, transform.position, transform.rotation, null);
						}
					};
					x.Act.SetAction(data);
					// 「for Open」
					_AnimDoor.enabled = true;
					// Animation Release
					_AnimDoor.GetBehaviour<ObservableStateMachineTrigger>()
						.OnStateUpdateAsObservable()
						.Where(y => y.StateInfo.IsName("Open"))
						.Where(y => y.StateInfo.normalizedTime >= 1.0f)
						.Take(1)
						.Subscribe(_ =>
						{
							data.IsStarted = true;
						})
						.AddTo(this);
				});
		}
	}
}
