/*
 * Sprung trap. Its mesh colliders start disabled and are switched on after the first hit reported
 * by its Attacker. A hit on the Dead part deactivates that part. If the hitter belongs to a
 * non-human Provider, every collider under this trap is disabled too.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using LansaNo.App.Game.Actor;
using LansaNo.App.Game.Collision;
using Collider = UnityEngine.Collider;

namespace LansaNo.App.Game.Gimmick
{
    /// <summary>
    /// ギミック：鉄罠(SteelTrap)
    /// </summary>
    public class SteelTrap : MonoBehaviour
    {
		/// <summary>
		/// ダメージを受けた時の判定
		/// </summary>
		[SerializeField]
		private Dead _Dead = default;
		/// <summary>
		/// 有効にする Collider
		/// </summary>
		[SerializeField]
		private List<Collider> _MeshColliders = default;

		private void Start()
		{
			GetComponent<Attacker>().OnHitObservable()
				.Take(1)
				.Subscribe(_ =>
				{
					_MeshColliders.ForEach(x => x.enabled = true);
				})
				.AddTo(this);
			_MeshColliders.ForEach(x => x.enabled = false);
			_Dead.OnHitObservable()
				.Subscribe(x =>
				{
					var prov = x.GetComponentInParent<Actor.Provider>();
					if (prov != null && !prov.IsHuman)
					{
						GetComponentsInChildren<Collider>().ToList().ForEach(y => y.enabled = false);
					}
					_Dead.gameObject.SetActive(false);
				})
				.AddTo(this);
		}
    }
}
