/*
 * Applies lethal hits and the death effects they choose. IHit.OnHit stores the damage type, force
 * and source transform, then zeroes vitality through the provider; the resulting Dead status runs
 * the reactions set up in Awake. Every death releases the ragdoll, and the stored type may add a
 * head torque, an explosion force or a burn shader effect. Ragdoll bodies under the mesh root stay
 * kinematic with colliders off until death.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System.Linq;
using LansaNo.Core;
using LansaNo.App.Game.Collision;
using LansaNo.App.Manager;


namespace LansaNo.App.Game.Actor
{
	public class Damager : MonoBehaviour, IHit
	{
		protected DamageType	_DamageType;
		protected Vector3 		_DamageForce;
		protected Transform		_DamageTrans;


		protected virtual void Awake()
		{
			var prov = this.GetComponent<Provider>();

			prov.OnStatusObservable
				.Where(x => x == Status.Dead)
				.Where(_ => _DamageType == DamageType.Head)
				.Subscribe(_ =>
				{
					var head = JointSetter.GetRigidbody(this.gameObject, JointName.Head);
					// Heavier head plus a constant torque about X every physics step tips the
					// head; this runs until the component is destroyed.
					head.mass = 2;
					this.FixedUpdateAsObservable()
						.Subscribe(__=>
						{
							head.AddTorque(Vector3.right * -90f, ForceMode.Force);
						}).AddTo(this);
				});


			prov.OnStatusObservable
				.Where(x => x == Status.Dead)
				.Where(_ => _DamageType == DamageType.Explosion)
				.Subscribe(_ =>
				{
					prov.Rigid.AddForce(_DamageForce);
				});


			var meshRoot = JointSetter.GetJoint(this.gameObject, JointName.Root);
			// Lambdas capture these locals, and the skin-change handler reassigns them, so the
			// death handler acts on the current skin's bones.
			var ragdollRigids = meshRoot.GetComponentsInChildren<Rigidbody>().ToList();
			var ragdollColls = meshRoot.GetComponentsInChildren<UnityEngine.Collider>().ToList();
			ragdollRigids.ForEach(x => x.isKinematic = true);
			ragdollColls.ForEach(x => x.enabled = false);


			prov.OnChangedSkinObservable()
				.Subscribe(_ =>
				{
					meshRoot = JointSetter.GetJoint(this.gameObject, JointName.Root);
					ragdollRigids = meshRoot.GetComponentsInChildren<Rigidbody>().ToList();
					ragdollColls = meshRoot.GetComponentsInChildren<UnityEngine.Collider>().ToList();
					ragdollRigids.ForEach(x => x.isKinematic = true);
					ragdollColls.ForEach(x => x.enabled = false);
				});

			prov.OnStatusObservable
				.Where(x => x == Status.Dead)
				.Subscribe(_ =>
				{
					prov.Rigid.velocity = Vector3.zero;
					prov.Rigid.angularVelocity = Vector3.zero;
					// Impulse of 5 along the actor's facing direction, applied after clearing its
					// velocity.
					prov.Rigid.AddForce(this.transform.rotation * Vector3.forward * 5f, ForceMode.Impulse);
					ragdollRigids.ForEach(x => x.isKinematic = false);
					ragdollColls.ForEach(x => x.enabled = true);
					// The animator stays on three frames after the ragdoll is released, then is
					// disabled so it stops posing the bones.
					UniRx.Observable.ReturnUnit()
						.DelayFrame(3)
						.Subscribe(__ =>
						{
							prov.Anim.enabled = false;
						}).AddTo(this);
				});


			prov.OnStatusObservable
				.Where(x => x == Status.Dead)
				.Where(x => _DamageType == DamageType.Burn)
				.Subscribe(_ =>
				{
					var renderer = this.GetComponentInChildren<SkinnedMeshRenderer>();
					var mat = renderer.materials;
					foreach (var m in mat)
					{
						m.shader = Singleton<ResourceManager>.Instance.ShaderBurnt;
						m.SetFloat("_Glossiness", 0f);
						m.SetVector("_Center", _DamageTrans.position);
					}
					// Burn runs about one second: each frame passes _Timer and the root bone
					// matrix to the shader, e.g. at 0.016 s per frame it stops after 63 frames,
					// with _Timer just above 1.
					var timer = 0f;
					System.IDisposable dispose = null;
					dispose = this.UpdateAsObservable()
						.Subscribe(__ =>
						{
							timer += Time.deltaTime;
							if (timer >= 1f)
							{
								dispose.Dispose();
							}
							foreach (var m in mat)
							{
								m.SetMatrix("_LTWM", renderer.rootBone.localToWorldMatrix);
								m.SetFloat("_Timer", timer);	
							}
						});
				});
		}


		void IHit.OnHit(HitParam param)
		{
			if (!IsValidDamage(param))
			{
				return;
			}

			_DamageTrans = param.DamageTrans;


			var prov = GetComponent<Provider>();
			switch (param.Type)
			{
			case DamageType.Death	:
				// A Burn attribute only changes the type for Death hits; otherwise the previous
				// type is kept.
				if (AttrUtil.Check(param.Attr, AttrUtil.Get(Attr.Burn)))
				{
					_DamageType = DamageType.Burn;
				}
				prov._VitalityStream.Value = 0;
				break;
			case DamageType.Head	:
				_DamageType = param.Type;
				prov._VitalityStream.Value = 0;
				break;
			case DamageType.Explosion	:
				_DamageType = param.Type;
				_DamageForce = param.Power;
				// Mafia actors get the explosion force scaled by PowerOnMafiaRate.
				if (prov.Identifier == Identifier.Mafia)
				{
					_DamageForce *= param.PowerOnMafiaRate;
				}
				prov._VitalityStream.Value = 0;
				break;
			}
		}


		/// <summary>
		/// Accepts every hit; subclasses override this to reject some before any state changes.
		/// </summary>
		protected virtual bool IsValidDamage(HitParam param)
		{
			return true;
		}
	}
}
