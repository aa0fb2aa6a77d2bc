/*
 * Carries an attack's direction and its target as a plain settable pair.
 */
using UnityEngine;
using LansaNo.App.Game.Actor;
using LansaNo.App.Manager;

namespace LansaNo.App.Game.Weapon
{
	public class AttackData
	{
		public Vector3 Dir
		{
			get;set;
		}

		public Provider Target
		{
			get;set;
		}
	}
}
