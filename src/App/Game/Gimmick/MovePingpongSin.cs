/*
 * Oscillates this object, or its child rigidbody, with independent sine waves on x and y rotated
 * by _Angle, stepped each fixed update while the game status is at or below Quest. Whenever the
 * game isn't playable the body's velocities are zeroed each fixed update.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using LansaNo.Ext;
using Manager = LansaNo.App.Manager;

namespace LansaNo.App.Game.Gimmick
{
	/// <summary> sin 疑似往復運動 </summary>
	public class MovePingpongSin : MonoBehaviour
	{
		/// <summary> 振幅		</summary>
		[SerializeField]
		private Vector2 _Range = Vector2.zero;
		/// <summary> 秒数 </summary>
		[SerializeField]
		private Vector2 _Sec = Vector2.zero;
		/// <summary> せい方向 </summary>
		[SerializeField]
		private float _Angle = 0;
		/// <summary> 始まり位置 </summary>
		[SerializeField] [Range(0, 1)]
		private float _StartPos = 0;
		/// <summary> ランダム始まり位置 </summary>
		[SerializeField]
		private bool _IsRandomStart = false;

		private void Start()
		{
			if (_IsRandomStart)
			{
				_StartPos = Random.Range(0.0f, 1.0f);
			}

			// Both axes share the start fraction; e.g. _Sec (2, 4) and start 0.25 give timers 0.5
			// and 1, a quarter period each.
			float timerX = _StartPos * _Sec.x;
			float timerY = _StartPos * _Sec.y;
			Vector3 basePos = transform.position;
			Rigidbody rigid = this.GetComponentInChildren<Rigidbody>();

			/// playable
			bool isPlayable = false;
			/// move pos (local position)
			Vector2 defaultPos = Vector2.zero;
			// Only a child body's local position seeds the offset, and it survives only on an axis
			// whose period is zero.
			if(rigid != null && this.GetComponent<Rigidbody>() == null)
			{
				defaultPos = rigid.transform.localPosition;
			}
			Vector2 pos = Vector2.zero;

			/// 変位方向
			Quaternion rotation = Quaternion.Euler(0, 0, _Angle);

			/// 中間点基準にする
			if (Mathf.Abs(_Sec.x) > Mathf.Epsilon)
			{
				// basePos is shifted back by the rotated starting offset, so the starting phase leaves
				// the object where it was placed.
				basePos -= rotation * new Vector3(Mathf.Sin(Mathf.Deg2Rad * ((timerX * (1.0f / _Sec.x)) * 360)) * _Range.x * 0.5f, 0, 0);
			}
			if (Mathf.Abs(_Sec.y) > Mathf.Epsilon)
			{
				basePos -= rotation * new Vector3(0, Mathf.Sin(Mathf.Deg2Rad * ((timerY * (1.0f / _Sec.y)) * 360)) * _Range.y * 0.5f, 0);
			}

			UnityEngine.Events.UnityAction updatePos = () =>
			{
				pos = defaultPos;

				if (Mathf.Abs(_Sec.x) > Mathf.Epsilon)
				{
					// Phase is timer over period in cycles; e.g. timer 0.5 and period 2 give 90
					// degrees, the full half amplitude.
					pos.x = Mathf.Sin(Mathf.Deg2Rad * ((timerX * (1.0f / _Sec.x)) * 360)) * _Range.x * 0.5f;
				}
				if (Mathf.Abs(_Sec.y) > Mathf.Epsilon)
				{
					pos.y = Mathf.Sin(Mathf.Deg2Rad * ((timerY * (1.0f / _Sec.y)) * 360)) * _Range.y * 0.5f;
				}
				pos = basePos + rotation * pos;

				if (rigid != null)
				{
					rigid.MovePosition(pos);
				}
				else
				{
					transform.position = pos;
				}
			};

			this.FixedUpdateAsObservable()
			.Where(_ => isPlayable)
			.Where(_ => (rigid != null) ? !rigid.isKinematic : this.enabled)
			.Subscribe(_ =>
			{
				timerX += Time.fixedDeltaTime;
				timerY += Time.fixedDeltaTime;
				updatePos();
			});

			this.FixedUpdateAsObservable()
			.Where(_ => !isPlayable && rigid != null)
			.Subscribe(_ =>
			{
				rigid.velocity = Vector3.zero;
				rigid.angularVelocity = Vector3.zero;
			});

			// Places it at the start phase at once, before any fixed update.
			updatePos();

			/// ゲームに従う
			{
				var ctr = Manager.GameController.Instance;
				if (ctr == null)
				{
					// Without a controller isPlayable stays false, so the object holds its start
					// position.
					return;
				}

				ctr.OnStatusObservable()
				.Subscribe(x =>
				{
					isPlayable = (x <= Manager.GameStatus.Quest);
				})
				.AddTo(this);
			}
		}
	}
}
