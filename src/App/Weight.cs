/*
 * Enables the dead collider only while the child rigidbody's vertical speed is at least the
 * threshold. For example, a threshold of 5 and velocity.y of -6 enable it.
 */
using UnityEngine;
using UniRx;

namespace LansaNo.App
{
	public class Weight : MonoBehaviour
	{
		[SerializeField]
		Collider _Dead = null;
		[SerializeField]
		float _ThresholdDead = 0f;

		void Start()
		{
			GetComponentInChildren<Rigidbody>()
				.ObserveEveryValueChanged(x => x.velocity.y)
				.Subscribe(y =>
				 {
					 _Dead.enabled = Mathf.Abs(y) >= _ThresholdDead;
				 });
			// Starts disabled; after that the observer sets it whenever the vertical speed
			// changes.
			_Dead.enabled = false;
		}
	}
}
