/*
 * Spawns the configured effect at the target's position and rotation once, on the first hit from
 * the inherited hit stream whose provider is alive.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using LansaNo.App.Manager;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>
	/// ギミック：エフェクト発行
	/// </summary>
	public class Effect : ActionBase
	{
		/// <summary>
		/// エフェクトタイプ
		/// </summary>
		[SerializeField]
		private EffectType _EffectType = default;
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
			// Take(1) makes every later hit do nothing.
			_HitStream
				.Where(x => x.Prov.IsAlive)
				.Take(1)
				.Subscribe(x =>
				{
					EffectManager.Instance.Activate(_EffectType, _Target.position, _Target.rotation, null);
				});
		}
	}
}
