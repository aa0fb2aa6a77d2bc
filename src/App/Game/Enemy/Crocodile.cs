/*
 * Drives a crocodile enemy. Its ragdoll bodies under the mesh root stay inert until the Provider
 * reports death, and then physics takes over the body. While it is alive, an action-status change
 * that finds the Provider attacking fires the Animator's Action trigger and shows a separate
 * attack collider. An optional timer later fires Back, hides that collider and returns the status
 * to Move. The attack collider's height follows the chin joint, and only Death or Explosion hits
 * kill it, apart from a Death hit that comes from well above.
 */
using UnityEngine;
using UniRx;
using LansaNo.App.Game.Actor;
using LansaNo.App.Game.Collision;
using LansaNo.App.Game.Weapon;
using System;
using System.Linq;
using LansaNo.Ext;
using Collider = UnityEngine.Collider;

namespace LansaNo.App.Game.Enemy
{
    public class Crocodile : MonoBehaviour, IWeapon, IHit
    {
        [SerializeField]
        Transform _JointChin;
        [SerializeField]
        Transform _AttackCollider;
        [SerializeField]
        protected GameObject _MeshRoot;

        [SerializeField]
        float _AttackToIdleSec;

        void Awake()
        {
            var prov = GetComponent<Provider>();
            // Ragdoll parts are gathered once here and reused by the death subscription, so parts
            // added under the mesh root later are not switched.
            var ragdollRigids = _MeshRoot.GetComponentsInChildren<Rigidbody>().ToList();
            var ragdollColls = _MeshRoot.GetComponentsInChildren<Collider>().ToList();

            //最初は無効化
            ragdollRigids.ForEach(x => x.isKinematic = true);
            ragdollColls.ForEach(x => x.enabled = false);

            prov.OnStatusObservable.Where(x => x == Status.Dead)
                .Subscribe(_ =>
                {
                    gameObject.SetLayer(Layer.Number("IgnoreHuman"));
                    prov.Anim.enabled = false;
                    prov.Collider.enabled = false;
                    prov.Rigid.velocity = Vector3.zero;
                    prov.Rigid.angularVelocity = Vector3.zero;

                    ragdollRigids.ForEach(x => x.isKinematic = false);
                    ragdollColls.ForEach(x => x.enabled = true);
                    // Each ragdoll part gets the same upward velocity change of 5, whatever its
                    // mass.
                    ragdollRigids.ForEach(x => x.AddForce(Vector3.up * 5.0f, ForceMode.VelocityChange));
                })
                ;
        }

        void Start()
        {
            var prov = GetComponent<Provider>();
            var anim = GetComponentInChildren<UnityEngine.Animator>();
            var attack = new Parameter<trigger>(anim, "Action", default);
            var back = new Parameter<trigger>(anim, "Back", default);

            prov.OnActionStatusObservable.Where(_ => prov.IsAttack)
                .Subscribe(_ =>
                {
                    attack.Set(default);
                    _AttackCollider.gameObject.SetActive(true);

                    // With a delay of zero or less, no timed return is scheduled here, so the
                    // collider and status are left as this handler set them.
                    if (_AttackToIdleSec > 0)
                    {
                        // AddTo(this) disposes the pending delay if this component is destroyed
                        // before it elapses.
                        Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(_AttackToIdleSec)).Subscribe(__ =>
                        {
                            back.Set(default);
                            _AttackCollider.gameObject.SetActive(false);
                            prov.SetActionStatus(ActionStatus.Move);
                        })
                        .AddTo(this)
                        ;
                    }
                })
                ;

            // The world height is captured once at Start, so the collider's height is the chin's
            // displacement from this pose: a chin starting at 1.2 and rising to 1.5 gives 0.3.
            var defaultPosChinY = _JointChin.position.y;

            _JointChin.ObserveEveryValueChanged(x => x.position.y)
                .Subscribe(y =>
                {
                    _AttackCollider.SetPositionY(y - defaultPosChinY);
                })
                ;
        }

        void IWeapon.PreAttack(Provider prov)
        {

        }

        void IWeapon.Attack(AttackData data)
        {

        }

        void IWeapon.AttackEnd()
        {

        }

        void IWeapon.MotionEnd()
        {

        }

        void IHit.OnHit(HitParam param)
        {
            if ((param.Type != DamageType.Death && param.Type != DamageType.Explosion))
            {
                return;
            }

            //突進の場合
            if (param.Type == DamageType.Death && param.DamageTrans != null)
            {
                var prov = param.DamageTrans.GetComponentInParent<Provider>();
                if (prov != null)
                {
                    // A dot product above 0.5 between world up and the unit direction to the
                    // source means the source is less than 60 degrees from straight overhead. A
                    // source directly above (dot 1) is therefore ignored, and one level with the
                    // crocodile (dot 0) still kills it. If the source has no Provider in its
                    // parents, this check is skipped.
                    if (Vector3.Dot((param.DamageTrans.position - transform.position).normalized, Vector3.up) > 0.5f)
                    {
                        return;
                    }
                }
            }
            var crocoProv = GetComponent<Provider>();
            // An accepted hit only writes zero vitality; no damage amount is read from the
            // parameter.
            crocoProv._VitalityStream.Value = 0;
        }
    }
}
