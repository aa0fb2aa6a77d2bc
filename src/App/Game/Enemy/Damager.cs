/*
 * Adds enemy-specific handling on top of the shared actor Damager. On death it freezes the main
 * Rigidbody and moves the object to the IgnoreHuman layer. If the held damage type is Explosion,
 * it also pushes every Rigidbody under the Root joint with the stored damage force. A hit is
 * refused when AttrUtil.Check matches its attribute against the configured resistance bits.
 */
using System.Linq;
using UniRx;
using LansaNo.App.Game.Actor;
using LansaNo.App.Game.Collision;
using LansaNo.Ext;
using Attr = LansaNo.App.Game.Collision.Attr;

namespace LansaNo.App.Game.Enemy
{
    public class Damager : Actor.Damager
    {
        [UnityEngine.SerializeField]
        Attr[] _ResistanceAttrs;

        protected override void Awake()
        {
            base.Awake();

            var prov = GetComponent<Provider>();
            prov.OnStatusObservable.Where(x => x == Status.Dead)
                .Subscribe(_ =>
                {
                    prov.Rigid.collisionDetectionMode = UnityEngine.CollisionDetectionMode.Discrete;
                    prov.Rigid.isKinematic = true;
                    gameObject.SetLayer(Layer.Number("IgnoreHuman"));

                    if (_DamageType == DamageType.Explosion)
                    {
                        var rigids = JointSetter.GetJoint(gameObject, JointName.Root).GetComponentsInChildren<UnityEngine.Rigidbody>().ToList();
                        // AddForce uses the default Force mode, so the effect of _DamageForce
                        // depends on each body's mass and the physics step.
                        rigids.ForEach(x => x.AddForce(_DamageForce));
                    }
                })
                ;
        }

        protected override bool IsValidDamage(HitParam param)
        {
            // An empty resistance list accepts every hit without building a bitmask.
            if (_ResistanceAttrs.Length == 0)
            {
                return true;
            }

            var bits = AttrUtil.Get(_ResistanceAttrs);
            return !AttrUtil.Check(param.Attr, bits);
        }
    }
}
