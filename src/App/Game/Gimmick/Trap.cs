/*
 * Animated trap built on Attacker with a contact hit parameter. A hit from a living Provider while
 * not already attacking fires the action trigger and shows the kill object. After the idle delay
 * it fires Back and hides the kill object. Unless set to fire once, it then re-arms.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using LansaNo.App.Game.Actor;
using LansaNo.App.Game.Collision;
using Animator = UnityEngine.Animator;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>
	/// ギミック：Trap
	/// </summary>
	public class Trap : Attacker
	{
		/// <summary>
		/// 発生ロスト
		/// </summary>
		[SerializeField]
		private float _AttackIdleSec = 1.0f;

		/// <summary>
		/// 消滅物
		/// </summary>
		[SerializeField]
		private GameObject _Dead = default;
		/// <summary>
		/// 1回のみ発動かどうか
		/// </summary>
		[SerializeField]
		private bool _IsOnce = default;
		/// <summary>
		/// アクションを実行するAnimatorのパラメーター
		/// 設定しない場合は "Action"
		/// </summary>
		[SerializeField]
		private string _TriggerNameAction = default;
		
		protected override void Start()
		{
			_Param = new HitParam()
			{
				Type = DamageType.Contact,
			};
			base.Start();
			var anim = GetComponentInChildren<Animator>();
			// This flag gates hits and is cleared only in the delayed callback. With an idle time
			// of zero or less, no callback runs, so the trap never re-arms and never fires Back.
			var isAttack = false;

			Provider prov = null;
			_HitStream
				.Where(_ => !isAttack)
				.Do(x =>
				{
					prov = x.GetComponentInParent<Actor.Provider>();
				})
				.Where(_ => prov != null)
				.Where(_ => prov.IsAlive)
				.Subscribe(_ =>
				{
					isAttack = true;
					// A null or empty parameter name falls back to "Action".
					anim.SetTrigger(string.IsNullOrEmpty(_TriggerNameAction) ? "Action" : _TriggerNameAction);
					if(_Dead != null)
					{
						_Dead.SetActive(true);
					}
					if(_AttackIdleSec > 0.0f)
					{
						Observable.Return(Unit.Default)
							.Delay(TimeSpan.FromSeconds(_AttackIdleSec))
							.Subscribe(__ =>
							{
								if(!_IsOnce)
								{
									isAttack = false;
								}
								anim.SetTrigger("Back");
								if(_Dead != null)
								{
									_Dead.SetActive(false);
								}
							})
							.AddTo(this);
					}
				});
			// The kill object starts hidden.
			if(_Dead != null)
			{
				_Dead?.SetActive(false);
			}
		}
	}
}
