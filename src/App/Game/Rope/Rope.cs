/*
 * Builds a chain of hinged rope segments under this object and splits it at runtime wherever a
 * segment reports a cut. Each segment hinges to the one before it. The first segment hinges to
 * _ConnectionRigid or a parent body, and the last is held by a FixedJoint added to the optional
 * post object. Every frame, a cut moves the segments from the first cut one onward under a new
 * rope made from the root prefab, rewires their hinges and makes them nearly weightless. This rope
 * then keeps only the earlier segments and reports itself on the cut stream. The RopeRenderer
 * redraws the mesh through the current segments every fixed step. Start depends on the prefabs
 * that Awake caches in static fields.
 */
using System;
using System.Linq;
using UnityEngine;
using LansaNo.App.Game.Actor;
using LansaNo.Data;
using LansaNo.Ext;
using UniRx;
using UniRx.Triggers;
using UnityEngine.Events;
using Collider = UnityEngine.Collider;

namespace LansaNo.App.Game.Rope
{
	public class Rope : MonoBehaviour, ICut
	{
		/// <summary>
		/// Body the first segment hinges to; when null it stays hinged to the Rigidbody from
		/// GetComponentInParent.
		/// </summary>
		[SerializeField]
		private Rigidbody _ConnectionRigid;

		/// <summary>
		/// Object at the free end; CreateRope joins it to the last segment, and the first split
		/// hands it to the cut-off rope and then clears it.
		/// </summary>
		[SerializeField]
		private GameObject _PostJoint = null;

		/// <summary>
		/// Segment count; segment i sits at local y = -_PointInterval * i, so 5 segments at 0.3
		/// span y 0 to -1.2.
		/// </summary>
		[SerializeField]
		private int _PointNum = 5;

		/// <summary>
		/// Also passed to each segment as the longest distance it may stretch from the body it
		/// hangs on.
		/// </summary>
		[SerializeField]
		private float _PointInterval = 0.3f;

		[SerializeField]
		private float _ChainMass = 0.1f;

		[SerializeField]
		private MinMaxDataFloat _ChainWaveRange;

		/// <summary>
		/// Set on ropes created by a split so CreateRope builds nothing and the moved segments are
		/// reparented in instead.
		/// </summary>
		public bool IsCutRope { get; set; } = false;

		/// <summary>
		/// When true at Start, the drawn rope fades out after a delay.
		/// </summary>
		public bool IsDisableRope { get; set; } = false;

		/// <summary>
		/// When true, a split also cuts the segments behind every other FixedJoint on the post.
		/// </summary>
		[SerializeField]
		private bool _IsCutRopeChain = true;

		[SerializeField]
		private bool _IsNail = true;

		[SerializeField]
		private bool _IsAutoNailEdit = true;

		[SerializeField]
		private bool _IsAutoCalcEdit = false;

		public GameObject Nail;

		[SerializeField]
		private int _AddPointNum = 1;

		/// <summary>
		/// Created lazily by OnCutObservable; while null, OnNext is skipped.
		/// </summary>
		private Subject<GameObject> _CutStream;

		private Joint _JointPost;

		private FixedJoint _PostFixedJoint;

		/// <summary>
		/// Static, so the prefab is loaded once and shared by all ropes, including those a split
		/// creates.
		/// </summary>
		private static GameObject s_PrefabRoot;

		private static GameObject s_PrefabChain;

		#region constants
		public const float DissapearDelaySec = 1f;
		public const float DissapearSec = 1f;
		#endregion

		void Awake()
		{
			s_PrefabRoot = s_PrefabRoot ?? Resources.Load<GameObject>("Rope/Rope");
			s_PrefabChain = s_PrefabChain ?? Resources.Load<GameObject>("Rope/Chain");
		}

		// Use this for initialization
		void Start()
		{
			// Must run before the segments are gathered so the new ones are included.
			CreateRope();
			var chains = GetComponentsInChildren<RopeChain>(true).ToList();
			var chainTransAry = chains.Select(x => x.transform).ToArray();

			// 分割処理
			this.UpdateAsObservable()
				.Where(_ => chains.Count > 1)
				.Where(_ => chains.Any(x => x.IsCut))
				.Subscribe(_ => {

					// Runs only while more than one segment remains, and only the first cut
					// segment counts: with five segments and segment 2 cut, segments 2, 3 and 4
					// move and 0 and 1 stay.
					var cutIndex = chains.FindIndex(x => x.IsCut);
					var cutRigids = chains.FindAll(x => chains.IndexOf(x) >= cutIndex);
					if (cutRigids.Count > 0)
					{
						// 分割を行うのは子オブジェクトの役割です
						GameObject go = Instantiate(s_PrefabRoot, transform.parent);
						Rigidbody parentRigid = go.GetComponent<Rigidbody>(); ;
						Rope rope = go.GetComponent<Rope>();

						// 分割したオブジェクトはロープの第方向に落下してほしいので
						// ジョイントも外してしまう
						rope.IsCutRope = true;
						rope.IsDisableRope = true;
						if (_PostFixedJoint != null)
						{
							// Destroyed immediately so the post lets go of the last segment before
							// the hinges are rewired.
							DestroyImmediate(_PostFixedJoint);
							_PostFixedJoint = null;
						}

						// Lets the new rope's root body fall.
						parentRigid.isKinematic = false;
						// ロープの子オブジェクトの分割
						if (_PostJoint != null)
						{
							// With a post, the new root sits at the post end and the hinges are
							// reversed to hang from there.
							go.transform.position = cutRigids.Last().transform.position;
							var ropeCutAttr = _PostJoint.GetComponent<RopeCutAttr>();
							// A RopeCutAttr set to Detach leaves the new root unhinged from the
							// post.
							if (ropeCutAttr == null || ropeCutAttr.Attr == RopeCutAttr.AttrType.None)
							{
								var hingeJointForRigid = go.AddComponent<HingeJoint>();
								// A RopeFixer takes the hinge and keeps the new rope visible;
								// otherwise the hinge goes to the first Rigidbody under the post.
								if (_PostJoint.GetComponentInChildren<RopeFixer>() != null)
								{
									_PostJoint.GetComponentInChildren<RopeFixer>().Connected(hingeJointForRigid);
									rope.IsDisableRope = false;
								}
								else
								{
									hingeJointForRigid.connectedBody = _PostJoint.GetComponentInChildren<Rigidbody>();
								}
							}

							// For moved segments 2, 3 and 4: 4 hinges to the new root, 3 to 4 and
							// 2 to 3.
							for (var i = cutRigids.Count - 1; i >= 0; i--)
							{
								cutRigids[i].transform.parent = go.transform;
								if (i == cutRigids.Count - 1)
								{
									cutRigids[i].GetComponent<HingeJoint>().connectedBody = parentRigid;
								}
								else
								{
									cutRigids[i].GetComponent<HingeJoint>().connectedBody = cutRigids[i + 1].GetComponent<Rigidbody>();
								}
							}

							_PostJoint.GetComponentsInChildren<ICutRope>()
								?.ToList()
								?.ForEach(x => x.Notification());

							// The FixedJoint on this rope was destroyed above, so only the post's
							// other FixedJoints are left here.
							var fixedJoints = _PostJoint.GetComponents<FixedJoint>().ToList();
							if (fixedJoints.Count > 0 && _IsCutRopeChain)
							{
								fixedJoints.ForEach(y =>
								{
									var comps = y.connectedBody.transform.parent.GetComponentsInChildren<IRopeChain>();
									comps?.ToList().ForEach(x => x.Cut());
								});
							}

							// Cleared so later splits of the remaining rope take the branch
							// without a post.
							_PostJoint = null;
						}
						// ジョイントがない場合は分割状態にしておく
						else
						{
							// Without a post, only the first moved segment is hinged to the new
							// root; the rest keep their hinges to each other.
							go.transform.position = cutRigids.First().transform.position;
							cutRigids.ForEach(x =>
							{
								x.transform.parent = go.transform;
								if (cutRigids.IndexOf(x) == 0)
								{
									x.GetComponent<HingeJoint>().connectedBody = parentRigid;
								}
							});
						}

						go.GetComponentsInChildren<Rigidbody>()
							.ToList()
							.ForEach(x =>
							{
								// Sets the mass of every body in the new rope, its root included.
								x.mass = 0.0001f;
							});
					}

					// Clearing IsCut stops the same cut from firing again; then every segment,
					// kept or moved, switches to free fall.
					chains.ForEach(x => x.IsCut = false);
					chains.ForEach(x => x.GetComponent<IRopeChain>().Cut());
					// A cut at index 2 keeps segments 0 and 1; a cut at 0 empties the list, so no
					// further split can happen.
					chains = chains.FindAll(x => chains.IndexOf(x) < cutIndex);

					_CutStream?.OnNext(gameObject);
				});

			// 見た目の位置更新
			var renderer = GetComponent<RopeRenderer>();
			// Draws the mesh through the current segment transforms and does nothing when there
			// are none.
			UnityAction setLinePos = () =>
			{
				if (chainTransAry.Length == 0) { return; }
				renderer.Apply(chainTransAry);
			};

			// After a split, the mesh is cleared so its arrays are rebuilt for the shorter segment
			// list.
			GetComponent<ICut>().OnCutObservable()
				.Subscribe(_ =>
				{
					chainTransAry = chains.Select(x => x.transform).ToArray();

					renderer.Clear();
					setLinePos();
				});

			setLinePos();
			this.FixedUpdateAsObservable()
				.Subscribe(_ => setLinePos());

			// 見た目を消す
			if (IsDisableRope)
			{
				// Default fade timing, which an IRopeConnect on the hinge's connected body
				// replaces.
				float delaySec = DissapearDelaySec;
				float sec = DissapearSec;
				var hingeJoint = GetComponent<HingeJoint>();
				if (hingeJoint != null && hingeJoint.connectedBody != null)
				{
					var iRopeConnect = hingeJoint.connectedBody.GetComponent<IRopeConnect>();
					if (iRopeConnect != null)
					{
						delaySec = iRopeConnect.GetDissapearDelaySec();
						sec = iRopeConnect.GetDissapearSec();
					}
				}

				// AddTo(this) disposes the pending fade if this object is destroyed first.
				Observable.Return(Unit.Default)
					.Delay(TimeSpan.FromSeconds(delaySec))
					.Subscribe(_ =>
					{
						GetComponent<RopeRenderer>()?.Dissapear(sec);
					}).AddTo(this);
			}
		}

		/// <summary>
		/// Each segment hinges to the body of the one made before it, starting from the parent
		/// body.
		/// </summary>
		private void CreateRope()
		{
			if (IsCutRope) { return; }

			Rigidbody parent = GetComponentInParent<Rigidbody>();
			Enumerable.Range(0, _PointNum)
				.ToList()
				.ForEach(i =>
				{
					var go = Instantiate(s_PrefabChain, transform);
					go.transform.SetLocalPositionY(-_PointInterval * i);

					var hinge = go.GetComponent<HingeJoint>();
					hinge.connectedBody = parent;
					// From here on, parent is this segment's own body, which the next segment will
					// hinge to.
					parent = go.GetComponent<Rigidbody>();

					var chain = go.GetComponent<RopeChain>();
					parent.mass = _ChainMass;
					chain.Distance = _PointInterval;
					chain.WaveRange = _ChainWaveRange;

					if (i == 0)
					{
						// The first segment swings without hinge limits.
						hinge.useLimits = false;
					}

					// 根本があれば根本に、なければ新規Rigidbody追加
					if (i == 0 && _ConnectionRigid != null)
					{
						hinge.connectedBody = _ConnectionRigid;
						// Returns from this segment's lambda only, so the loop goes on. It also
						// skips the post check for segment 0, which matters only when _PointNum is
						// 1.
						return;
					}

					// 先端ポイントに重量オブジェクトがあれば操作権限を付与
					if (i == _PointNum - 1 && _PostJoint != null)
					{
						// モロ先端ポイント
						_PostFixedJoint = _PostJoint.AddComponent<FixedJoint>();
						_PostFixedJoint.connectedBody = parent;

						// The last segment's collider is turned off while it is held by the post;
						// Cut turns it back on.
						go.GetComponent<Collider>().enabled = false;
					}


				});
		}

		IObservable<GameObject> ICut.OnCutObservable()
		{
			// Creates the subject on first request and returns the same one afterwards.
			return _CutStream ?? (_CutStream = new Subject<GameObject>());
		}
	}
}
