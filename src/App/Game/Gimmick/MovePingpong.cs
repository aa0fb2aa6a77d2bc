/*
 * Moves the child rigidbody back and forth along a direction set by _Angle in this object's
 * rotated XY plane, with optional sideways sine wobble, advancing only while the game is in Play
 * and the body isn't kinematic. With a positive loop count it stops after that many round trips.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using LansaNo.Ext;
/// <summary>	エニミー	</summary>
using Enemy = LansaNo.App.Game.Enemy;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary>行ったり　来たり</summary>
	public class MovePingpong : MonoBehaviour
	{
		/// <summary>	進むスピード	</summary>
		[SerializeField]
		private float _Speed = 0.5f;
		/// <summary>	何秒で動くか	</summary>
		[SerializeField]
		private float _MoveSec = 2.0f;
		/// <summary>0=方向転換なしで 方向転換ありなら 0.5start方向</summary>
		[SerializeField][Range(0.0f, 1.0f)]
		private float _StartPos = 0.0f;
		/// <summary>進行方向</summary>
		[SerializeField]
		private float _Angle = 0.0f;

		/// <summary>	何往復	</summary>
		[SerializeField]
		private int _LoopCount = 0;

		/// <summary>斜め方向へのぶれる幅</summary>
		[SerializeField]
		private float _ShakeRange = 0.0f;
		/// <summary>斜め方向へのぶれるスピード</summary>
		[SerializeField]
		private float _ShakeSpeed = 0.0f;

		void Start()
		{
			float rad = _Angle * Mathf.Deg2Rad;
			Vector3 dir = transform.rotation * new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
			float timer = _StartPos * _MoveSec;
			// Shifts the base back so the starting fraction lands on the current position; e.g.
			// speed 0.5, 2 s and start 0.5 put the base 0.5 units behind with the timer at 1 s.
			Vector3 basePos = transform.position - dir * _Speed * _MoveSec * _StartPos;
			Rigidbody rigid = this.GetComponentInChildren<Rigidbody>();

			IDisposable disposable = null;
			Vector3 shakeDir = Vector3.Cross(dir, -Vector3.forward);
			bool isPlayable = false;
			disposable = this.UpdateAsObservable()
			.Where(_ => isPlayable)
			.Where(_ => !rigid.isKinematic)
			.Subscribe(_ =>
			{
				timer += Time.deltaTime;

				/// ループ回数以上で終わる
				{
					if( _LoopCount > 0 && 
						timer >= _LoopCount * _MoveSec * 2.0f)
					{
						// Clamps to the final time, an even number of sweeps, so the last move
						// lands on the base point; the subscription ends after this frame.
						timer = _LoopCount * _MoveSec * 2.0f;
						disposable.Dispose();
					}
				}

				// The 0.01 floor keeps a zero duration from dividing by zero.
				float t = timer / Mathf.Max(_MoveSec, 0.01f);
				t = Mathf.PingPong(t, 1.0f);

				Vector3 shakePos = Vector3.zero;
				if (Mathf.Abs(_ShakeRange) > 0.0f)
				{
					shakePos = (shakeDir) * Mathf.Sin(Mathf.Deg2Rad * (timer * _ShakeSpeed * 360.0f)) * _ShakeRange;
				}

				rigid.MovePosition(
					basePos +
					dir * _Speed * _MoveSec * t +
					shakePos);
			});
			
			{
				var gameController = LansaNo.Core.Singleton<LansaNo.App.Manager.GameController>.Instance;
				if(gameController == null)
				{
					// Without a controller isPlayable stays false and nothing moves.
					return;
				}

				gameController.OnStatusObservable()
				.Subscribe(x => 
				{
					isPlayable = x == LansaNo.App.Manager.GameStatus.Play;
				})
				.AddTo(this);
			}
		}
	}
}
