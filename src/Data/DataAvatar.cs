/*
 * Asset holding avatar skins, each with a number, prefab, lock type and amount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LansaNo.Data
{
	[CreateAssetMenu(menuName = "Skeleton/AvatarSkin")]
	public class DataAvatar : DataBase
	{
		/// <summary>
		/// None is the default for newly added skins.
		/// </summary>
		public enum LockType
		{
			None,
			Video,
			Special,
		}

		[Serializable]
		public class SkinData : SortingObject
		{
			public int No;
			public GameObject Prefab;
			public LockType Lock;
			public int Amount;
		}

		public List<SkinData> Skins;
	}
}
