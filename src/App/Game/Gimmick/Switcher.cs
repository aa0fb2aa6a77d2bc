/*
 * On the first trigger entry, passes the configured active flag to SetActiveChild. Later entries
 * are ignored.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using LansaNo.Ext;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>
	/// ギミック：指定オブジェクトのアクティブ切り替え
	/// </summary>
	public class Switcher : MonoBehaviour
	{
		/// <summary>
		/// 切り替え時にアクティブにするかどうか
		/// </summary>
		[SerializeField]
		private bool _IsActive = default;

		private void Start()
		{
			this.OnTriggerEnterAsObservable()
				.Take(1)
				.Subscribe(_ =>
				{
					gameObject.SetActiveChild(_IsActive);
				});
		}
	}
}
