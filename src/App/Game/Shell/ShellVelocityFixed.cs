/*
 * Flies at a fixed forward speed and sticks into the first solid, non-trigger collider it enters,
 * skipping colliders with the ForeWall attribute. The first hit parents the shell to the struck
 * collider. For an actor with a Provider, it instead takes the nearest enabled collider among the
 * struck collider and its children, snaps to its origin and hides the trail. The shell then backs
 * off along its flattened forward direction. isHit blocks later triggers.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using LansaNo.App.Game.Collision;
using LansaNo.App.Game.Actor;
using Collider = UnityEngine.Collider;

namespace LansaNo.App.Game.Shell
{
    public class ShellVelocityFixed : ShellBase
    {
        [SerializeField]
        private float _Speed = 5f;
        
        protected override bool IsHitDestroy{
            get{ return false; }
        }

        protected override bool IsHitDisableRenderer{
            get{ return false; }
        }

        protected override void Start()
        {
            base.Start();

            var rigid = GetComponent<Rigidbody>();
            rigid.velocity = transform.forward * _Speed;

            // 移動
            this.FixedUpdateAsObservable()
                .Where(_ => !rigid.isKinematic)
                .Subscribe(_ =>
                {
                    rigid.velocity = transform.forward * _Speed;
                });

            var isHit = false;

            // ヒットしたとき刺さる位置を設定
            _HitStream.Take(1)
                .Subscribe(x =>
                {
                    var forward = transform.forward;

                    var colliderHit = x;
                    var isActorHit = x.GetComponentInParent<Provider>() != null;
                    if(isActorHit)
                    {
                        // Chooses the enabled collider whose closest point is nearest the shell's
                        // position.
                        colliderHit = x.GetComponentsInChildren<Collider>()
                            .Where(y => y.enabled)
                            .ToList()
                            .OrderBy(y => (y.ClosestPoint(transform.position) - transform.position).sqrMagnitude)
                            .First();
                        GetComponentInChildren<TrailRenderer>().enabled = false;
                    }
                    transform.SetParent(colliderHit.transform);
                    if(isActorHit)
                    {
                        transform.localPosition = Vector3.zero;
                    }

                    // Z is zeroed without renormalising, so a tilted forward of (0.6,0,0.8) with
                    // dist 0.3 moves the shell back by only 0.18.
                    forward.z = 0;

                    var dist = 0.3f;
                    if(!isActorHit)
                    {
                        dist = 0.1f;
                    }
                    transform.position += -forward * dist;

                    isHit = true;

                });

            // attr is shared across the Do and Where steps; a collider without IAttribute always
            // counts as a hit.
            var attrForeWall = AttrUtil.Get(Attr.ForeWall);
            IAttribute attr = null;

            // 手前の壁以外へヒット
            transform.OnTriggerEnterAsObservable()
                .Where(_ => !isHit)
                .Where(x => !x.isTrigger)
                .Do(x => attr = x.GetComponent<IAttribute>())
                .Where(_ => (attr == null) || !AttrUtil.Check(attr.Attr(), attrForeWall))
                .Subscribe(x => _HitStream.OnNext(x));
        }
    }
}
