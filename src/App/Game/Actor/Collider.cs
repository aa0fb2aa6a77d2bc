/*
 * Decides whether the actor is grounded, from collision contacts and a downward raycast, and keeps
 * the set of trigger volumes it is inside. A contact counts as floor when any of its normals is
 * within 60° of up (dot with up above 0.5). Grounding is set on such contacts while falling or
 * slow, and cleared here only when the last floor collider is left and no floor lies within 0.3
 * units below. A warp empties the floor list.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System.Linq;
using System.Collections.Generic;
using LansaNo.App.Game.Collision;


namespace LansaNo.App.Game.Actor
{
	public class Collider : MonoBehaviour
	{
		private class HitColliderData
		{
			public IHit Hit { get; set; }
			public Vector3 Pos { get; set; }
			public UnityEngine.Collider Collider { get; set; }
		}


		protected virtual void Awake()
		{
			var prov = this.GetComponent<Provider>();

			// Surfaces with no IAttribute in their parents count as ground; otherwise their
			// attribute must pass AttrUtil.Check against this value built from Attr.Glide.
			var attrGlide = AttrUtil.Not(Attr.Glide);
			this.OnCollisionEnterAsObservable()
				.Merge(this.OnCollisionStayAsObservable())
				.Where(_ => !prov.IsGrounded)
				.Where(x=>x.contacts.Any(y=>Vector3.Dot(y.normal,Vector3.up) > 0.5f))
				.Where(_ => prov.Rigid.velocity.y < 1f)
				.Subscribe(x =>
				{
					var attr = x.gameObject.GetComponentInParent<IAttribute>()?.Attr();

					if (attr == null || AttrUtil.Check(attr.Value, attrGlide))
					{
						prov.IsGrounded = true;
						if (prov.GetActionStatus == ActionStatus.Air)
						{
							prov.SetActionStatus(ActionStatus.Ground);
						}
					}
				});


			// Colliders whose first contact faced up, each held once; exits remove any collider,
			// and removing one not in the list changes nothing.
			var contactList = new List<UnityEngine.Collider>();
			var mask = Layer.Exclusive("IgnoreHuman");
			this.OnCollisionEnterAsObservable()
				.Where(x=> !contactList.Any(y=> y == x.collider))
				.Where(x=>x.contacts.Any(y=>Vector3.Dot(y.normal,Vector3.up) > 0.5f))
				.Subscribe(x =>
				{
					contactList.Add(x.collider);
				});

			this.OnCollisionExitAsObservable()
				.Subscribe(x =>
				{
					contactList.Remove(x.collider);

					if (contactList.Count == 0 && prov.IsGrounded && prov.IsPlayable)
					{
						var pos = this.transform.position;
						RaycastHit hit;
						// Ignores triggers and masked layers. Example: at y 1.0 with floor hit at
						// 0.8 the gap is 0.2, so the actor stays grounded; a gap of 0.3 or no hit
						// makes it airborne.
						if (!Physics.Raycast(pos, Vector3.down, out hit, float.MaxValue, mask, QueryTriggerInteraction.Ignore)
							|| pos.y - hit.point.y >= 0.3f)
						{
							prov.IsGrounded = false;
							prov.SetActionStatus(ActionStatus.Air);
						}
					}
				});


			prov.OnActionStatusObservable
				.Where(x=>x==ActionStatus.Warp)
				.Subscribe(_=>
				{
					contactList.Clear();
				});



			prov.OnStatusObservable
				.Where(x => x == Status.Dead)
				.Subscribe(_ =>
				{
					prov.Collider.enabled = false;
				});


			// Keeps the provider's trigger list free of duplicates; exit removes only entries
			// present.
			this.OnTriggerEnterAsObservable()
				.Where(x=> !prov.ContactTriggerColliders.Any(y=> y == x))
				.Subscribe(x =>
				{
					prov.ContactTriggerColliders.Add(x);
				});

			this.OnTriggerExitAsObservable()
				.Where(x=> prov.ContactTriggerColliders.Any(y=> y == x))
				.Subscribe(x =>
				{
					prov.ContactTriggerColliders.Remove(x);
				});
		}
	}
}
