/*
 * Turns a hanging bucket into a one-shot spill when it lands on something from above. A collision
 * with an object that has no attribute, or whose attribute passes the ignore mask, also needs a
 * contact normal pointing mostly upward. The first such collision plays the animation, freezes the
 * body, disables every collider and spawns the shell prefab just below the bucket.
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

    public class Bucket : MonoBehaviour, IRopeConnect
    {
        [SerializeField]
        private GameObject _PrefabShell = null;

        private void Start()
        {
            Nullable<int> attr = null;
            var rigid = GetComponentInChildren<Rigidbody>();
            // Places the centre of mass one unit below the rigidbody's origin in local space.
            rigid.centerOfMass = Vector3.down * 1f;
            int ignore = AttrUtil.Not(Attr.Wall , Attr.Rope, Attr.Glide);
            var id = Animator.StringToHash("Action");

            var anim = GetComponentInChildren<Animator>();
            var colls = GetComponentsInChildren<Collider>().ToList();

            // attr is reset before each lookup so a previous contact's attribute is not reused.
            this
                .OnCollisionEnterAsObservable()
                .Merge()
                .Do(_ => attr = null)
                .Do(x => attr = x.gameObject.GetComponentInParent<IAttribute>()?.Attr())
                .Where(_ => attr == null || AttrUtil.Check(attr.Value, ignore))
                .Where(x=> x.contacts.Any(y => Vector3.Dot(y.normal, Vector3.up) > 0.5f))
                .Take(1)
                .Subscribe(_ =>
                {
                    anim.SetTrigger(id);
                    rigid.isKinematic = true;
                    colls.ForEach(x => x.enabled = false);
                    // The spawn point is 0.3 below the bucket along its own down axis, following
                    // any tilt.
                    var pos = transform.position + transform.rotation * new Vector3(0,-0.3f,0);
                    Instantiate(_PrefabShell,pos,Quaternion.identity);
                });
            
        }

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
