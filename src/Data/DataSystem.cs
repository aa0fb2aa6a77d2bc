/*
 * Asset of system tuning values. It holds the loop start stage and review stages, plus a start
 * stage and interval each for bonuses, interstitial ads and skin rewards.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LansaNo.Data
{
	[CreateAssetMenu(menuName = "Skeleton/System")]
	public class DataSystem : DataBase
	{
		public int StageNoLoopStart;
		public List<int> ReviewStageNo;
		public int SkinRewardFirstUnlockNo;
		public int BonusStartStageNo;
		public int BonusInterval;
		public int AdInterstitialStartStageNo = 8;
		public int AdInterstitialInterval = 3;
		public int SkinRewardStartStageNo = 1;
		public int SkinRewardInterval = 1;
		public float SkinRewardForceSec = 3;
		/// <summary>
		/// Skin reward timings are given in seconds.
		/// </summary>
		public float SkinRewardNoThxDelaySec = 3;
	}

}
