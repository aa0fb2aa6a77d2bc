/*
 * Turns a bomb into a one-shot explosion, fired by either of two contact sources. A trigger enter
 * with an object carrying the Dead attribute, or a collision with an object whose attribute passes
 * the ignore check or has none, pushes into a local stream. That stream takes only its first
 * signal, so the explosion runs once. Exploding freezes the body, plays the animation, spawns the
 * shell prefab and cuts the rope holding the bomb.
 */
namespace LansaNo.App.Game.Gimmick
{
    using System;
    using System.Linq;
    using UnityEngine;
    using LansaNo.App.Game.Actor;
    using LansaNo.App.Game.Collision;
    using LansaNo.App.Game.Rope;
    using UniRx;
    using UniRx.Triggers;
    using Animator = UnityEngine.Animator;
    using Collider = UnityEngine.Collider;

    public class Bomb : MonoBehaviour, IRopeConnect
    {
        [SerializeField]
        private GameObject _PrefabShell = null;

        private void Start()
        {
            Nullable<int> attr = null;
            // Mask checked against colliding objects' attributes; objects with no IAttribute also
            // count as a hit.
            int ignore = AttrUtil.Not(Attr.Wall , Attr.Rope);
            Subject<Unit> hitStream = new Subject<Unit>();
            var anim = GetComponentInChildren<Animator>();
            var id = Animator.StringToHash("Action");
            var rigid = GetComponent<Rigidbody>();
            
            var coll = GetComponentInChildren<Collider>();
            
            hitStream
                .Take(1)
                .Subscribe(_ =>
                {
                    // Disabling the collider and making the body kinematic stops further contacts
                    // and physics once it has exploded.
                    coll.enabled = false;
                    rigid.collisionDetectionMode = CollisionDetectionMode.Discrete;
                    rigid.isKinematic = true;
                    anim.SetTrigger(id);
                    Instantiate(_PrefabShell, transform.position,Quaternion.identity);
                    // A parent means the bomb hangs from a rope, so every IRopeChain under that
                    // parent is cut and this object's joints are removed.
                    if (transform.parent != null)
                    {
                        transform.parent.GetComponentsInChildren<IRopeChain>().ToList().ForEach(x => x.Cut());
                        this.GetComponents<Joint>().ToList().ForEach(x => Destroy(x));
                    }
                });
            
            var attrDead = AttrUtil.Get(Attr.Dead);

            // attr is shared with the collision pipeline, so it is reset to null before each
            // lookup to avoid reusing a previous contact's value.
            this
                .OnTriggerEnterAsObservable()
                .Do(_ => attr = null)
                .Do(x => attr = x.gameObject.GetComponentInParent<IAttribute>()?.Attr())
                .Where(_ => attr != null && AttrUtil.Check(attr.Value, attrDead))
                .Take(1)
                .Subscribe(_ =>
                {
                    hitStream.OnNext(Unit.Default);
                });
            
            this
                .OnCollisionEnterAsObservable()
                .Merge()
                .Do(_ => attr = null)
                .Do(x => attr = x.gameObject.GetComponentInParent<IAttribute>()?.Attr())
                .Where(_ => attr == null || AttrUtil.Check(attr.Value, ignore))
                .Take(1)
                .Subscribe(_ =>
                {
                    hitStream.OnNext(Unit.Default);
                });

        }

        /// <summary>
        /// Both values go to the rope system through IRopeConnect: 0 s here, 0.2 s below.
        /// </summary>
        float IRopeConnect.GetDissapearDelaySec()
        {
            return 0f;
        }

        float IRopeConnect.GetDissapearSec()
        {
            return 0.2f;
        }
    }
}
