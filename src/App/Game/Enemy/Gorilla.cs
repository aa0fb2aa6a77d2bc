/*
 * When _IsFixedRope is set, starts a gorilla hanging on a rope. It becomes a kinematic child of
 * the Rope found under its parent, fires the IsRope trigger and locks action changes. The first of
 * two events releases it: the rope being cut, or the Human actor in the same root hierarchy
 * reporting Fine. On release its physics, collision mode and parent are restored, IsFall fires and
 * it is pushed downward. Without the flag, Start does nothing.
 */
using UnityEngine;
using UniRx;
using LansaNo.App.Game.Actor;
using LansaNo.App.Game.Collision;
using LansaNo.App.Game.Weapon;
using System.Linq;
using LansaNo.App.Game.Rope;
using System;

namespace LansaNo.App.Game.Enemy
{
    public class Gorilla : MonoBehaviour
    {
        [SerializeField]
        bool _IsFixedRope;

        void Start()
        {
            if (_IsFixedRope)
            {
                var prov = GetComponent<Provider>();
                var anim = new Parameter<trigger>(prov.Anim, "IsRope", default);
                var animFall = new Parameter<trigger>(prov.Anim, "IsFall", default);
                var defaultDetectionMode = prov.Rigid.collisionDetectionMode;
                var defaultParent = transform.parent;

                // Kinematic bodies can use ContinuousSpeculative, so contacts are still detected
                // while the rope carries the gorilla; the earlier mode is restored on release.
                prov.Rigid.collisionDetectionMode = UnityEngine.CollisionDetectionMode.ContinuousSpeculative;
                prov.Rigid.isKinematic = true;
                transform.SetParent(transform.parent.GetComponentInChildren<Rope.Rope>().transform);

                // The ancestor with no parent is the hierarchy root, and the Human Provider is
                // searched for below it.
                var humanProv = gameObject.GetComponentsInParent<Transform>().FirstOrDefault(x => x.parent == null).GetComponentsInChildren<Actor.Provider>()
                    .FirstOrDefault(x => x.Identifier == Identifier.Human);

                // The object was reparented above, so transform.parent is now the rope and ICut is
                // looked up under it. Take(1) makes the release run only once.
                Observable.Merge(
                    transform.parent.GetComponentInChildren<ICut>().OnCutObservable().Select(_ => Unit.Default),
                    humanProv.OnStatusObservable.Where(x => x == Status.Fine).Select(_ => Unit.Default)
                )
                    .Take(1)
                    .Subscribe(_ =>
                    {
                        prov.Rigid.isKinematic = false;
                        prov.Rigid.collisionDetectionMode = defaultDetectionMode;
                        animFall.Set(default);
                        prov.IsDontChangeAction = false;

                        transform.SetParent(defaultParent);
                        prov.Rigid.AddForce(Vector3.down * 3, ForceMode.VelocityChange);
                    })
                    .AddTo(this);

                prov.IsDontChangeAction = true;
                anim.Set(default);
            }


        }
    }
}
