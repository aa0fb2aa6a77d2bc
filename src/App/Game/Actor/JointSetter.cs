/*
 * Tags a child object with a JointName so other actor components can find it by name from the
 * actor's root object.
 */
using System.Linq;
using UnityEngine;

namespace LansaNo.App.Game.Actor
{
    public class JointSetter : MonoBehaviour
    {
        [SerializeField]
        private JointName _Joint = default;

        public static GameObject GetJoint(GameObject go, JointName joint)
        {
            // Searches the whole hierarchy, including inactive children. When several setters
            // share a name the first one found wins, and a missing name returns null.
            var setters = go.GetComponentsInChildren<JointSetter>(true);
            if (setters == null) return null;
            return setters.FirstOrDefault(x => x._Joint == joint)?.gameObject;
        }

        public static Rigidbody GetRigidbody(GameObject go, JointName joint)
        {
            var joi = GetJoint(go, joint);
            if (joi == null) return null;
            return joi.GetComponent<Rigidbody>();
        }
    }
}
