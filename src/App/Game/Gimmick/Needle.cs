using UniRx;
using UnityEngine;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>
	/// ギミック：針
	/// </summary>
	public class Needle : MonoBehaviour
	{
		/// <summary>
		/// 傾き
		/// </summary>
		[SerializeField]
		private float _Angle = default;
		/// <summary>
		/// 個数
		/// </summary>
		[SerializeField]
		private int _Num = 1;
		/// <summary>
		/// 間隔
		/// </summary>
		[SerializeField]
		private float _Interval = 0.3f;
		/// <summary>
		/// 基本スケール
		/// </summary>
		[SerializeField]
		private float _Scale = 1.0f;
		/// <summary>
		/// 板の上か
		/// </summary>
		[SerializeField]
		private bool _IsBoard = false;
		/// <summary>
		/// ボード上のスケール調整
		/// </summary>
		[SerializeField]
		private float _BoardScale = 1.0f;

		private void Start()
		{
		}
	}
}
