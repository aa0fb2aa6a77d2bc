/*
 * Holds the enemy's rotation about Y until its first contact at or below world height zero or its
 * death, then restores its original constraints, plays the break animation, blasts each child of
 * the animated object apart with new rigidbodies, removes this object's joint and hides the
 * animated object once the break state finishes.
 */
using UnityEngine;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using LansaNo.Ext;
/// <summary>	エニミー	</summary>
using Enemy = LansaNo.App.Game.Enemy;

namespace LansaNo.App.Game.Gimmick
{
	public class EnemyBoard : MonoBehaviour
	{
		[SerializeField]
		private Animator _Anim;

		private void Start()
		{
			var prov = GetComponent<Enemy.Provider>();
			var defaultConstraints = prov.Rigid.constraints;

			Observable.Merge(
				this.OnCollisionEnterAsObservable().Merge(this.OnCollisionStayAsObservable())
				.Where(x => x.contacts.Any(y => y.point.y <= 0.0f))
				.Select(_ => Unit.Default),
				prov.OnStatusObservable
				.Where(x => x == LansaNo.App.Game.Actor.Status.Dead)
				.Select(_ => Unit.Default))
			.Take(1)
			.Subscribe(_ =>
			{
				prov.Rigid.constraints = defaultConstraints;
				_Anim.SetTrigger("Break");
				for (int i = 0; i < _Anim.transform.childCount; i++)
				{
					_Anim.transform.GetChild(i).gameObject.AddComponent<Rigidbody>().AddExplosionForce(100.0f, transform.position + new Vector3(0.0f, 0.5f, 0.0f), 1.0f);
				}

				_Anim.GetBehaviour<ObservableStateMachineTrigger>().OnStateUpdateAsObservable()
				.Where(x => x.StateInfo.IsName("Break"))
				.Where(x => x.StateInfo.normalizedTime >= 1.0f)
				.Take(1)
				.Subscribe(__ => _Anim.gameObject.SetActive(false))
				.AddTo(this);

				Destroy(GetComponent<Joint>());
			})
			.AddTo(this);

			// Applied after the defaults are captured, so the restore on break undoes only this
			// freeze.
			prov.Rigid.constraints = prov.Rigid.constraints | RigidbodyConstraints.FreezeRotationY;
		}
	}
}
