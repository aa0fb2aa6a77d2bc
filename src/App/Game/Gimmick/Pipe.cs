/*
 * Works as a pipe. When a collider enters the entrance body and it or a parent has an IWarp, that
 * IWarp is started. It gets the entrance and exit path points and the entrance's trigger collider.
 */
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>
	/// ギミック：パイプ
	/// </summary>
	public class Pipe : MonoBehaviour
	{
		/// <summary>
		/// 入口
		/// </summary>
		[SerializeField]
		private Rigidbody _Enter = default;
		/// <summary>
		/// 出口
		/// </summary>
		[SerializeField]
		private Rigidbody _Exit = default;

		/// <summary>
		/// 入口
		/// </summary>
		[SerializeField]
		private Transform _EnterT = default;
		/// <summary>
		/// 入口入った感じ
		/// </summary>
		[SerializeField]
		private Transform _EnterU = default;
		/// <summary>
		/// 出口出た感じ
		/// </summary>
		[SerializeField]
		private Transform _ExitT = default;
		/// <summary>
		/// 出口
		/// </summary>
		[SerializeField]
		private Transform _ExitU = default;

		private void Start()
		{
			Actor.IWarp warp = null;
			// Takes the first trigger collider on the entrance body, or null if there is none.
			var enterTrigger = _Enter.GetComponents<Collider>().FirstOrDefault(x => x.isTrigger);
			_Enter.OnTriggerEnterAsObservable()
				.Do(x =>
				{
					// Checks the collider itself first, then its parents. The result goes into the
					// shared local that the filter and subscriber below read.
					warp = x.GetComponent<Actor.IWarp>() ?? x.GetComponentInParent<Actor.IWarp>();
				})
				.Where(_ => warp is not null)
				.Subscribe(x =>
				{
					var param = new Actor.WarpParam()
					{
						EnterS = _EnterT.position,
						EnterE = _EnterU.position,
						ExitS = _ExitU.position,
						ExitE = _ExitT.position,
						Collider = enterTrigger
					};
					warp.Start(param);
				});
		}
	}
}
