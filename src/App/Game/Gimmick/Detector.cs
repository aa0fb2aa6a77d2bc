/*
 * Picks the object whose trigger contacts are watched and republishes each entering collider that
 * is solid and belongs to a non-kinematic rigidbody on a shared stream, which subclasses subscribe
 * to after calling base Start.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.App.Game.Gimmick
{
	public class Detector : MonoBehaviour
	{
		[SerializeField]
		protected Collider _Collider;

		protected virtual void Start()
		{
			// Fallback order: the assigned collider's object, then this object if it has a
			// Rigidbody or Collider, then this object anyway.
			GameObject colliderObj = null;
			if (_Collider != null)
			{
				colliderObj = _Collider.gameObject;
			}
			if (colliderObj == null && this.GetComponent<Rigidbody>() != null)
			{
				colliderObj = this.GetComponent<Rigidbody>().gameObject;
			}
			if (colliderObj == null && this.GetComponent<Collider>() != null)
			{
				colliderObj = this.GetComponent<Collider>().gameObject;
			}
			if (colliderObj == null)
			{
				colliderObj = this.gameObject;
			}

			if (colliderObj != null)
			{
				colliderObj.OnTriggerEnterAsObservable()
				.Where(x => !x.isTrigger)
				.Where(x => x.GetComponentInParent<Rigidbody>())
				.Where(x => !x.GetComponentInParent<Rigidbody>().isKinematic)
				.Subscribe(x =>
				{
					_HitStream.OnNext(x);
				});
			}
		}
		
		protected Subject<Collider> _HitStream = new Subject<Collider>();
	}
}
