/*
 * Delivers an explosion hit to anything with an IHit on it or its parent entering the child
 * trigger. The object then destroys itself after _Sec seconds. A target is only hit if a ray
 * toward its nearest point, within the sphere radius, meets no other collider first. The push
 * points from the blast centre toward that point.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using LansaNo.App.Game.Collision;
using System.Linq;

namespace LansaNo.App.Game.Shell
{
    public class ShellExplosion : MonoBehaviour
    {
        [SerializeField]
        private float _Sec = 0.1f;

        [SerializeField]
        private float _ExplosionPower = 50f;

        [SerializeField]
        private DamageType _DamageType = DamageType.Explosion;

        private void Start()
        {
            var collider = GetComponentInChildren<Collider>();
            var hitable      = default(IHit);
            var hitInfo      = default(RaycastHit);

            // The ray mask is built from Layer.Exclusive calls on the Rope and IgnoreHuman layers,
            // and its trigger colliders are ignored.
            var mask = Layer.Exclusive("Rope") & Layer.Exclusive("IgnoreHuman");
            var attr = GetComponent<IAttribute>();

            // The child collider must be a SphereCollider; its radius limits the occlusion ray.
            var radius = (collider as SphereCollider).radius;
            collider.OnTriggerEnterAsObservable()
                .Do(x => hitable = x.GetComponent<IHit>() ?? x.GetComponentInParent<IHit>())
                .Where(_ => hitable != null)
                .Subscribe(x =>
                {
                    var closest = x.ClosestPoint(transform.position);
                    // If the ray hits a different collider first, the target is treated as
                    // shielded and gets no hit.
                    if(Physics.Raycast(transform.position, (closest - transform.position).normalized, out hitInfo, radius, mask, QueryTriggerInteraction.Ignore) &&
                        hitInfo.collider != x)
                    {
                        return;
                    }

                    var param = new HitParam(){
                        Type = _DamageType,
                        Attr = attr.Attr(),
                        Power = (closest - transform.position).normalized * _ExplosionPower,
                    };
                    hitable.OnHit(param);
                });

            Observable.ReturnUnit()
                .Delay(TimeSpan.FromSeconds(_Sec))
                .Subscribe(_ => Destroy(gameObject))
                .AddTo(this);
        }
    }
}
