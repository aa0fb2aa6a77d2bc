/*
 * Hangs this body from a sibling Rope's chain once the chain's links exist, and changes the links'
 * joint mass scaling until the rope is cut.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using LansaNo.App.Game.Actor;
using LansaNo.App.Game.Collision;
using System.Collections.Generic;
using System.Linq;

namespace LansaNo.App.Game.Rope
{
    public class RopeCrane : MonoBehaviour
    {
        private void Start()
        {
            // The Rope is searched under this object's parent, so it must sit beside the crane in
            // the hierarchy.
            Rope rope = transform.parent.GetComponentInChildren<Rope>();

            List<HingeJoint> joints = null;
            Rigidbody rigid = GetComponent<Rigidbody>();

            // Rebuilds the list of link joints every frame until at least one exists, then Take(1)
            // runs the setup once.
            this.UpdateAsObservable()
                .Do(_ => 
                    joints = rope.GetComponentsInChildren<RopeChain>().Select(x => x.GetComponent<HingeJoint>()).ToList()
                ).Where(_ => joints != null)
                .Where(_ => joints.Count > 0)
                .Take(1)
                .Subscribe(x =>
                {
                    // Zeroes the links' connected mass scale; the cut handler below sets it back
                    // to 1.
                    joints.ForEach(y => y.connectedMassScale = 0);

                    rigid.isKinematic = false;
                    HingeJoint joint = gameObject.AddComponent<HingeJoint>();
                    // Connects the crane to the same body the first link joint is connected to.
                    joint.connectedBody = joints.First().connectedBody;
                });

            // A cut before the setup frame finds joints null and changes nothing.
            rope.GetComponent<ICut>().OnCutObservable()
                .Where(_ => joints != null)
                .Subscribe(_ =>
                {
                    joints.ForEach(y => y.connectedMassScale = 1);
                });
        }
    }
}
