/*
 * Drives a saw around a closed loop of path points: it travels straight toward each point, stops
 * short by the corner length, then rounds the corner along a Bezier curve while rotating, and
 * repeats. Each leg's duration is its length times a per-unit factor derived from the loop's total
 * length. Motion starts at once when auto-start is set, otherwise one frame later only if the saw
 * has no FixedJoint; the rope-cut notification also pushes a move.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using LansaNo.Ext;
using LansaNo.App.Game.Rope;
/// <summary>	エニミー	</summary>
using Enemy = LansaNo.App.Game.Enemy;

namespace LansaNo.App.Game.Gimmick
{
	public class ElectricSaw : MonoBehaviour, ICutRope
	{
		[SerializeField]
		private List<Transform> _Paths;
		[SerializeField]
		private Transform _Saw;
		[SerializeField]
		private float _StartPos;
		[SerializeField]
		private float _Sec;
		[SerializeField]
		private float _CornerLength;
		[SerializeField]
		private bool _IsAutoStart;

		private void Start()
		{
			float distance = 0.0f;
			// Sums the segment lengths including the closing one from the last point back to the
			// first; e.g. points (0,0), (2,0), (2,2) give 2 + 2 + 2.83 ≈ 6.83.
			for (int i = 0; i < _Paths.Count; i++)
			{
				distance += Vector3.Distance(_Paths[i].position, _Paths[i + 1 >= _Paths.Count ? 0 : i + 1].position);
			}
			// Time per unit of path length; each tween's duration is its distance times this
			// value.
			float speed = _Sec / distance;

			/// stream
			int index = 0;
			// Walks segments until the fraction _StartPos of the loop falls inside one and takes
			// that segment's end as the first target; e.g. lengths 2, 2, 2.83 and _StartPos 0.5
			// give 3.41, which passes the first segment and leaves 1.41 inside the second, so the
			// target is point 2.
			float curDistance = distance * _StartPos;
			for (int i = 0; i < _Paths.Count; i++)
			{
				int nextIndex = i + 1 >= _Paths.Count ? 0 : i + 1;
				float d = Vector3.Distance(_Paths[i].position, _Paths[nextIndex].position);
				if (curDistance <= d)
				{
					index = nextIndex;
					break;
				}
				curDistance -= d;
			}

			/// 次
			var next = new UnityEngine.Events.UnityAction(() => 
			{
				// Runs after a corner finishes: advances the target with wraparound and re-emits
				// to start the next straight leg.
				index++;
				index = (index >= _Paths.Count) ? 0 : index;

				_MoveStream.OnNext(Unit.Default);
				/// 回転
				Vector3 dirSaw = (_Paths[index].position - _Saw.position).normalized;
				Vector3 dirCen = Vector3.Cross(dirSaw, Vector3.Cross((_Paths[index].position - transform.position).normalized, dirSaw));
				_Saw.rotation = Quaternion.Euler(0, 0, Quaternion.FromToRotation(Vector3.up, dirCen).eulerAngles.z);
			});
			_MoveStream.Subscribe(__ =>
			{
				Vector3 dir = (_Paths[index].position - _Saw.position).normalized;
				// Stops _CornerLength short of the point so the corner curve can start there.
				Vector3 tPos = _Paths[index].position - dir * _CornerLength;
				float d = Vector3.Distance(_Saw.position, tPos);
				LeanTween.move(_Saw.gameObject, tPos, d * speed)
				.setOnComplete(() => /// move complete
				{
					Vector3 dirNext = (_Paths[(index + 1 >= _Paths.Count) ? 0 : index + 1].position - _Paths[index].position).normalized;
					// Overwrites the captured loop length with this corner's approximate length,
					// the two straight legs through the point; speed was already computed, so only
					// this tween's time uses it.
					distance = Vector3.Distance(tPos, _Paths[index].position) + 
						Vector3.Distance(_Paths[index].position, _Paths[index].position + dirNext * _CornerLength);
					LTBezierPath path = new LTBezierPath(
						new[] 
						{
							tPos,
							_Paths[index].position - dir * _CornerLength * 0.5f,
							_Paths[index].position + dirNext * _CornerLength * 0.5f,
							_Paths[index].position + dirNext * _CornerLength 
						});
					LeanTween.move(_Saw.gameObject, path, distance * speed).setOnComplete(() => next.Invoke());
					Vector3 dirCen = Vector3.Cross(dirNext, Vector3.Cross((_Paths[(index + 1 >= _Paths.Count) ? 0 : index + 1].position - transform.position).normalized, dirNext));
					Quaternion rotNor = Quaternion.FromToRotation(Vector3.up, dirCen);
					LeanTween.rotateZ(_Saw.gameObject, rotNor.eulerAngles.z, distance * speed);
				});
			});
			
			/// 始め
			if (!_IsAutoStart)
			{
				Observable.ReturnUnit()
				.DelayFrame(1)
				.Where(_ => _Saw.GetComponent<FixedJoint>() == null)
				.Subscribe(__ => _MoveStream.OnNext(Unit.Default));
			}
			else
			{
				_MoveStream.OnNext(Unit.Default);
			}
		}

		void ICutRope.Notification()
		{
			_MoveStream.OnNext(Unit.Default);
		}

		private Subject<Unit> _MoveStream = new Subject<Unit>();
	}
}
