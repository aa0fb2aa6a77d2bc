using UnityEngine;
using LansaNo.Utility;

namespace LansaNo.App.Pooler
{
	/// <summary>
	/// PoolObjectへの与値
	/// </summary>
	public class Param
	{
		/// <summary>
		/// 描他位置
		/// </summary>
		public Vector3 WorldPos { get; set; }
		/// <summary>
		/// Holderの生成元が期侅するアセット
		/// </summary>
		public object Asset { get; set; }
		/// <summary>
		/// 終了時のコールバック
		/// </summary>
		public FinishDelegate Finish { get; set; }
		/// <summary>
		/// Finish takes no arguments. Asset is typed object, so the receiver must cast it to the
		/// type it expects.
		/// </summary>
		public delegate void FinishDelegate();
	}
}
