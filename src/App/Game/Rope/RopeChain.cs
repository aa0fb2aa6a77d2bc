/*
 * Drives one rope segment. While not in free fall, each fixed step pushes its body toward its
 * start position with a random force from WaveRange. While not cut, the body is pulled back
 * whenever it drifts farther than Distance from its connected body. A hit sets IsCut, which Rope
 * polls to split the rope. Cut starts free fall and frees the hinge. GameController status changes
 * decide when the joint auto-configures its connected anchor.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;
using LansaNo.App.Manager;
using LansaNo.Core;
using LansaNo.Data;

namespace LansaNo.App.Game.Rope
{
	public class RopeChain : MonoBehaviour,IHit,IRopeChain
	{
		/// <summary>
		/// Set by OnHit; Rope reads it and resets it.
		/// </summary>
		public bool IsCut { get; set; } = false;

		public MinMaxData<float> WaveRange { set; get; }

		public float Distance { set; get; }

		private bool _IsFreeFall = false;

		private Rigidbody _Rigid;

		void Start()
		{
			_Rigid = GetComponent<Rigidbody>();
			// Captured once, so the wave force always pulls toward the starting position.
			var basePos = _Rigid.position;

			this.FixedUpdateAsObservable()
				.Where(_=> !_IsFreeFall)
				.Subscribe(_ =>
				{
					_Rigid.AddForce((basePos - _Rigid.position).normalized * UnityEngine.Random.Range(WaveRange.Min, WaveRange.Max));
				});

			// ジョイントの接続情報を更新する
			var fixedJoint = GetComponent<Joint>();
			this.FixedUpdateAsObservable()
				.Where(_=>!IsCut)
				.Subscribe(_ =>
				{
					// With Distance 0.3 and a 0.5 offset, distanceOffset is -0.2 and the body
					// moves 0.2 toward the connected body; closer than 0.3, nothing moves.
					var positionOffset = _Rigid.position - fixedJoint.connectedBody.transform.position;
					var distanceOffset = Distance - positionOffset.magnitude;
					if (distanceOffset < 0)
					{
						_Rigid.position += positionOffset.normalized * distanceOffset;
					}
				});


			// ゲームオーバー状態でのBreak操作を禁止する
			// ※物理演算が走ると2D表示がひっくり返る
			var gameController = Singleton<GameController>.Instance;
			{
				var status = GameStatus.Init;
				var statusStream = gameController.OnStatusObservable();
				statusStream.Subscribe(x => status = x).AddTo(this);

				var isPause = false;
				// Take(1) lets only the first disable before game over turn the auto anchor off
				// and mark the pause.
				this.OnDisableAsObservable()
					.Where(_ => status < GameStatus.GameOver)
					.Where(_ => fixedJoint.autoConfigureConnectedAnchor)
					.Take(1)
					.Do(_ => isPause = true)
					.Subscribe(_ => fixedJoint.autoConfigureConnectedAnchor = false);

				// After such a pause, the auto anchor comes back each time the status becomes
				// Play.
				statusStream
					.Where(_ => isPause)
					.Where(x => x == GameStatus.Play)
					.Subscribe(_ => fixedJoint.autoConfigureConnectedAnchor = true)
					.AddTo(this);
			}

			gameController.OnStatusObservable()
				.Where(x => x == GameStatus.GameOver)
				.Where(_ => fixedJoint != null)
				.Subscribe(_ => fixedJoint.autoConfigureConnectedAnchor = false)
				.AddTo(this);
		}

		void IHit.OnHit(HitParam param)
		{
			// Repeat hits are ignored until Rope clears the flag.
			if (IsCut) { return; }
			IsCut = true;

			_Rigid.drag = 0;
		}

		void IRopeChain.Cut()
		{
			// Stops the wave force; the hinge loses its limits and the collider is turned back on.
			_IsFreeFall = true;
			var joint = GetComponent<HingeJoint>();
			if(joint != null) { joint.useLimits = false; }

			var collider = GetComponent<Collider>();
			if (collider != null) { collider.enabled = true; }
		}
	}
}
