/*
 * Gives IRopeConnect callers two inspector-set times: the delay before the connection disappears
 * and the length of its fade-out.
 */
using UnityEngine;
using LansaNo.App.Game.Rope;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>
	/// ギミック：RopeConnect
	/// </summary>
	public class RopeConnect : MonoBehaviour, IRopeConnect
	{
		/// <summary>
		/// 消えるまでの遅滞時間
		/// </summary>
		[SerializeField]
		private float _DelaySec = default;
		/// <summary>
		/// フェードアウト時間
		/// </summary>
		[SerializeField]
		private float _FadeSec = 0.2f;

		float IRopeConnect.GetDissapearDelaySec() => _DelaySec;
		float IRopeConnect.GetDissapearSec() => _FadeSec;
	}
}
