/*
 * Tags a rope's post so that None hinges the cut-off rope to it and Detach does not.
 */
using UnityEngine;

namespace LansaNo.App.Game.Rope
{
	public class RopeCutAttr : MonoBehaviour
	{
		// ロープの子オブジェクトの自キノ関数をよばない場合は
		// 極力継承で子オブジェクトのデータを参照しないといけないがコストが無駄
		public enum AttrType
		{
			None, // ロープへの通知処理か主に行われる
			Detach, // 子オブジェクトの処理が中心
		}
		public AttrType Attr = AttrType.None;
	}
}
