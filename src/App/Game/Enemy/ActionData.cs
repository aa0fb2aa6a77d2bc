/*
 * Plain data holder extending ActionBase: an action type, two points and a collider, each a
 * read-write property.
 */
using UnityEngine;
using LansaNo.App.Game.Actor;
using Collider = UnityEngine.Collider;

namespace LansaNo.App.Game.Enemy
{
	/// <summary>
	/// Actionデータ
	/// </summary>
	public class ActionData : ActionBase
	{
		public ActionType ActionType { get; set; }
		public Vector3 Point1 { get; set; }
		public Vector3 Point2 { get; set; }
		public Collider Collider { get; set; }
	}
}
