/*
 * Manages a rope object attached to the actor. On the first switch to Move while Fine, the rope is
 * detached into free physics, and its child renderers stretch outward briefly before fading,
 * together with any renderers hinged on through Connected. On death, the rope is re-parented to
 * the pelvis joint, and a FixedJoint ties the pelvis to the actor's body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using LansaNo.App.Game.Rope;

namespace LansaNo.App.Game.Actor
{
    public class RopeFixer : MonoBehaviour
    {
        [SerializeField]
        private GameObject _Rope = default;

        private void Start()
        {
            var prov = GetComponent<Provider>();
            bool isRelease = false;
            var rigid = _Rope.GetComponent<Rigidbody>();
            var collider = _Rope.GetComponent<UnityEngine.Collider>();

            // isRelease and Take(1) both limit the release to a single time; later Move
            // transitions do nothing.
            prov.OnActionStatusObservable
                .Where(_ => isRelease == false)
                .Where(_ => prov.IsFine)
                .Where(x => x == ActionStatus.Move)
                .Take(1)
                .Subscribe(_ =>
                {
                    isRelease = true;
                    // Unparenting and turning off kinematic mode let the rope fall on its own from
                    // where it hangs.
                    _Rope.transform.parent = null;

                    rigid.isKinematic = false;
                    collider.enabled = true;

                    _Rope.GetComponentsInChildren<RopeRenderer>().ToList().ForEach(x => {
                        IDisposable disposable = null;
                        float time = Time.time;

                        // Each renderer gets its own per-frame subscription, bound to this
                        // object's lifetime, which disposes itself after 0.2 seconds.
                        disposable = _Rope.UpdateAsObservable()
                            .Subscribe(__ => {
                                for (int i = 0; i < x.transform.childCount; i++)
                                {
                                    var t = x.transform.GetChild(i);
                                    // Each child point moves 0.5 units per second away from its
                                    // renderer's origin, so the rope spreads by about 0.1 units
                                    // before fading.
                                    var dir = (t.position - x.transform.position).normalized;
                                    t.transform.position += dir * Time.deltaTime * 0.5f;
                                }
                                x.Apply();
                                // With several renderers, each timeout fades the connected
                                // renderers again.
                                if (Time.time - time >= 0.2f)
                                {
                                    x.Dissapear(1f);
                                    _ConnectedRenderers.ForEach(y => y.Dissapear(1f));
                                    disposable.Dispose();
                                }
                            }).AddTo(this);
                    });
                });

            prov.OnStatusObservable
                .Where(x => x == Status.Dead)
                .Subscribe(_ =>
                {
                    // Needs a Pelvis joint. SetParent keeps world placement, so the rope stays
                    // where it is and then follows the pelvis.
                    var joint = JointSetter.GetJoint(gameObject, JointName.Pelvis);
                    _Rope.transform.SetParent(joint.transform, true);
                    
                    var fix = joint.AddComponent<FixedJoint>();
                    fix.connectedBody = prov.Rigid;
                });
        }

        private List<RopeRenderer> _ConnectedRenderers = new List<RopeRenderer>();

        /// <summary>
        /// Hinges the given joint to the rope body at the rope's local origin, and records its
        /// renderer so that renderer fades when the rope is released.
        /// </summary>
        public void Connected(HingeJoint joint)
        {
            var rigid = _Rope.GetComponent<Rigidbody>();
            joint.connectedBody = rigid;
            joint.autoConfigureConnectedAnchor = false;
            joint.connectedAnchor = Vector3.zero;
            var rend = joint.GetComponent<RopeRenderer>();
            if (rend != null)
            {
                _ConnectedRenderers.Add(rend);
            }
        }
    }
}
