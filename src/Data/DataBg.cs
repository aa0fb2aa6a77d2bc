/*
 * Asset listing backgrounds, each with a default texture and no-loop flag, plus one shared
 * interval.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LansaNo.Data
{
	[CreateAssetMenu(menuName = "Skeleton/Bg")]
	public class DataBg : DataBase
	{
		[Serializable]
		public class BgData : SortingObject
		{
			public Texture Default;
			public bool IsNoLoop;
		}

		public List<BgData> BgList;
		public int Interval;

	}
}
