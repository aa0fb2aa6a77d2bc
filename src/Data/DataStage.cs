/*
 * Asset holding two stage lists, a regular order and bonus entries. Each entry pairs a stage
 * number with a prefab and a check flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LansaNo.Data
{
	[CreateAssetMenu(menuName = "Skeleton/Stage")]
	public class DataStage : DataBase
	{
		[Serializable]
		public class OrderData : SortingObject
		{
			public int StageNo;
			public GameObject Prefab;
			public bool IsCheck;
		}

		[Serializable]
		public class BonusData : SortingObject
		{
			public int StageNo;
			public GameObject Prefab;
			/// <summary>
			/// Bonus entries also carry a start and end stage number.
			/// </summary>
			public int StartStageNo;
			public int EndStageNo;
			public bool IsCheck;
		}

		public List<OrderData> Order = new List<OrderData>();
		public List<BonusData> Bonus = new List<BonusData>();
	}
}
