/*
 * Spawns effects by EffectType, forwarding the enum's integer value, position, rotation and
 * optional parent to the base Activate.
 */
using UnityEngine;
using LansaNo.Ext;
using LansaNo.Utility;
using LansaNo.Core;
using LansaNo.Core.Effect;

namespace LansaNo.App.Manager {
	/// <summary>
	/// エフェクトマネージャー
	/// </summary>
	[DisallowMultipleComponent()]
	public class EffectManager : LansaNo.Core.Effect.EffectSystem {
		/// <summary>
		/// The cast throws if the shared instance is another EffectSystem type.
		/// </summary>
		public static new EffectManager Instance { get { return (EffectManager)Singleton<LansaNo.Core.Effect.EffectSystem>.Instance; } }

		public GameObject Activate( EffectType type, Vector3 wpos, Quaternion rot, Transform parent = null ) {
			return base.Activate( (int)type, wpos, rot, parent );
		}
	}
}
