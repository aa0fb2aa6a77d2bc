using UnityEngine;
using LansaNo.Utility;

namespace LansaNo.App.Pooler
{
	/// <summary>
	/// PoolObject„Å∏„ÅÆ‰∏éÂÄ§
	/// </summary>
	public class Param
	{
		/// <summary>
		/// Êèè‰ªñ‰ΩçÁΩÆ
		/// </summary>
		public Vector3 WorldPos { get; set; }
		/// <summary>
		/// Holder„ÅÆÁîüÊàêÂÖÉ„ÅåÊúü‰æÖ„Åô„Çã„Ç¢„Çª„ÉÉ„Éà
		/// </summary>
		public object Asset { get; set; }
		/// <summary>
		/// ÁµÇ‰∫ÜÊôÇ„ÅÆ„Ç≥„Éº„É´„Éê„ÉÉ„ÇØ
		/// </summary>
		public FinishDelegate Finish { get; set; }
		/// <summary>
		/// Finish takes no arguments. Asset is typed object, so the receiver must cast it to the
		/// type it expects.
		/// </summary>
		public delegate void FinishDelegate();
	}
}
