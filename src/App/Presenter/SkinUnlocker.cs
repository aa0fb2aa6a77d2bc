/*
 * Shows this Graphic only once the displayed stage number reaches the skin reward start plus one
 * interval; e.g. a start of 5 and an interval of 3 need stage 8 or more.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using LansaNo.App.Manager;
using LansaNo.Core;
using LansaNo.Data;

namespace LansaNo.App.Presenter
{
	/// <summary>
	/// Skinロック解放条件
	/// </summary>
	public class SkinUnlocker : MonoBehaviour
	{
		[SerializeField] private DataSystem _DataSystem;

		private void Start()
		{
			var game = Singleton<GameController>.Instance;
			GetComponent<Graphic>().enabled = game.StageDisplayNo >= _DataSystem.SkinRewardStartStageNo + _DataSystem.SkinRewardInterval;
		}
	}
}
