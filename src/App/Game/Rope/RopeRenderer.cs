/*
 * Builds a tube mesh through a list of transforms. Each transform adds a ring of _Corner vertices
 * of radius _Radius in its own XZ plane, and neighbouring rings are joined by quads. Both ends are
 * closed with fan caps. The vertex and triangle arrays are sized on the first Apply and then
 * reused, and Clear drops them so the next Apply sizes them again. Start draws from the children
 * of _StaticRoot, Rope calls Apply every fixed step, and Dissapear fades the object out and then
 * deactivates it.
 */
using System.Linq;
using UnityEngine;

namespace LansaNo.App.Game.Rope
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshRenderer))]
	public class RopeRenderer : MonoBehaviour
	{
		[SerializeField]
		private Transform _StaticRoot;

		[SerializeField]
		private float _Radius = 0.05f;

		[SerializeField]
		private int _Corner = 8;

		private Mesh _Mesh;

		private Vector3[] _Vertices;
		private int[] _Triangles;

		void Awake()
		{
			_Mesh = new Mesh();
			_Mesh.MarkDynamic();
			GetComponent<MeshFilter>().mesh = _Mesh;
		}

		// Use this for initialization
		void Start()
		{
			Apply();
		}

		public void Clear()
		{
			_Mesh.Clear();
			_Vertices = null;
			_Triangles = null;
		}

		public void Apply()
		{
			if (_StaticRoot != null)
			{
				// Leaves out this object's own transform if it is among the children.
				Apply(_StaticRoot.GetComponentsInChildren<Transform>().Where(x => x != transform).ToArray());
			}
		}

		public void Apply(Transform[] joints)
		{
			// One joint still gives length 2, so there is room for the extra ring built below.
			var length = Mathf.Max(joints.Length, 2); // wrapmodeで補間するため、最低要素数は2にしておく

			if (_Vertices == null)
			{
				_Vertices = new Vector3[length * _Corner];
			}

			var vertexCnt = 0;
			Vector3 circleP = Vector3.zero;
			Vector3 circleCenter = Vector3.zero;

			foreach (var joint in joints)
			{
				circleCenter = joint.transform.position;

				// With 8 corners, the ring angles are 0, 45, ... 315 degrees.
				for (float circleRad = 0; circleRad < 360; circleRad += (360f / _Corner))
				{
					circleP = Vector3.zero;
					circleP.x = Mathf.Cos(circleRad * Mathf.Deg2Rad) * _Radius;
					circleP.z = Mathf.Sin(circleRad * Mathf.Deg2Rad) * _Radius;
					circleP = circleCenter + joint.transform.rotation * circleP;
					// Vertices are stored in this object's local space.
					circleP = transform.InverseTransformPoint(circleP);
					_Vertices[vertexCnt++] = circleP;
				}
			}

			// wrapmode使わないと先端の太さがなくなるの最終地点に円盤オブジェクトを置く
			if (joints.Length == 1)
			{
				for (int i = 0; i < _Corner; ++i)
				{
					// A single joint gets a second ring 0.05 below the first along its down axis,
					// making a thin disc.
					_Vertices[i + _Corner] = _Vertices[i] + joints[0].transform.rotation * Vector3.down * 0.05f;// ビットョ厚みを持たせるためのハードコーディング
				}
			}
			_Mesh.vertices = _Vertices;


			// 軽量化のため1回目だけ生成
			if (_Triangles == null)
			{
				vertexCnt = 0;
				// Two triangles per corner for each gap between rings: 5 joints and 8 corners give
				// 4*8*6 = 192 indices, and the two caps add (8-2)*3*2 = 36.
				var insideOutsideTrianglesCnt = (length - 1) * _Corner * 6;
				var faceTrianglesCnt = ((_Corner - 2) * 3) * 2;
				_Triangles = new int[insideOutsideTrianglesCnt + faceTrianglesCnt];

				for (int i = 0; i < length - 1; i++)
				{
					for (int j = 0; j < _Corner; j++)
					{
						_Triangles[vertexCnt++] = (_Corner * i) + j;
						// The modulo joins the last corner of a ring back to its first.
						_Triangles[vertexCnt++] = (_Corner * i) + (j + 1) % _Corner;
						_Triangles[vertexCnt++] = (_Corner * i) + (j + _Corner);

						_Triangles[vertexCnt++] = (_Corner * i) + (j + 1) % _Corner;
						_Triangles[vertexCnt++] = (_Corner * i) + (j + 1) % _Corner + _Corner;
						_Triangles[vertexCnt++] = (_Corner * i) + j + _Corner;
					}
				}

				// 蓋（始点）
				for (int i = 0; i < _Corner - 2; i++)
				{
					// Fan from vertex 0 of the first ring; the end cap uses the opposite winding
					// so it faces the other way.
					_Triangles[vertexCnt++] = 0;
					_Triangles[vertexCnt++] = i + 2;
					_Triangles[vertexCnt++] = i + 1;
				}

				// 蓋（終点）
				var finishIdx = _Vertices.Length - _Corner;
				// finishIdx is the first vertex of the last ring.
				for (int i = 0; i < _Corner - 2; i++)
				{
					_Triangles[vertexCnt++] = finishIdx;
					_Triangles[vertexCnt++] = finishIdx + i + 1;
					_Triangles[vertexCnt++] = finishIdx + i + 2;
				}
				_Mesh.triangles = _Triangles;
			}

			// Recomputed on every call because the vertices move each time.
			_Mesh.RecalculateBounds();
			_Mesh.RecalculateNormals();
		}

		public void Dissapear(float time = 1)
		{
			// Fades alpha to zero over time seconds, then deactivates the object.
			LeanTween.alpha(gameObject, 0, time)
				.setOnComplete(() => gameObject.SetActive(false));
		}
	}
}
