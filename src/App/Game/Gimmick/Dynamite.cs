/*
 * On the first qualifying hit, triggers the switch and every bomb animation, and spawns one shell
 * above each bomb when that bomb's animation event first fires. A human actor that set it off is
 * held still from the hit until a bomb's event releases it.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using LansaNo.Ext;
/// <summary>	エニミー	</summary>
using Enemy = LansaNo.App.Game.Enemy;

namespace LansaNo.App.Game.Gimmick
{
	public class Dynamite : Detector
	{
		[SerializeField]
		private GameObject _PrefabShell;
		[SerializeField]
		private Transform _Switch;
		[SerializeField]
		private List<Transform> _Bombs;

		protected override void Start()
		{
			base.Start();

			// Hashed once and reused for the switch and every bomb trigger.
			int hashAction = Animator.StringToHash("Action");

			_HitStream.Take(1).Subscribe(y =>
			{
				var prov = y.GetComponentInParent<LansaNo.App.Game.Actor.Provider>();

				/// 起動
				_Switch.GetComponent<Animator>().SetTrigger(hashAction);
				_Bombs.ForEach(x =>
				{
					x.GetComponent<Animator>().SetTrigger(hashAction);
					x.GetComponent<AnimEvent>().OnEvent().Take(1)
					.Subscribe(_ =>
					{
						/// 弾頭生成
						GameObject.Instantiate(
						_PrefabShell,
						x.transform.position + Vector3.up * 0.15f,
						Quaternion.identity);

						if (prov != null && prov.IsHuman)
						{
							prov.IsStopMove = false;
						}
					})
					.AddTo(this);
				});
				// Set after the bomb subscriptions are made; the first bomb event to fire clears
				// it, so the hold lasts until the earliest shell spawns.
				if (prov != null && prov.IsHuman)
				{
					prov.IsStopMove = true;
				}
			});

			/// 爆弾 回転
			_Bombs.ForEach(x => x.GetComponent<Rigidbody>().centerOfMass = Vector3.down * 0.25f);
		}
	}
}
