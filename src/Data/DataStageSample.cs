/*
 * Asset listing sample stages by number, name, Guid string and check flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LansaNo.Data
{
	[CreateAssetMenu(menuName = "Skeleton/SampleStage")]
	public class DataStageSample : DataBase
	{
		[Serializable]
		public class OrderData : SortingObject
		{
			public int StageNo;
			/// <summary>
			/// As an auto-property, Scene isn't serialized by Unity and isn't saved with the asset.
			/// </summary>
			public UnityEngine.Object Scene { get; set; }
			public string StageName;
			public string Guid;
			public bool IsCheck;
		}

		public List<OrderData> Order = new List<OrderData>();
	}
}
