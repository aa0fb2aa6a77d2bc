/*
 * A surface component that reports its single Attr as an attribute mask. When enabled, it also
 * overrides the dynamic friction of the first child collider's material at Start.
 */
using UnityEngine;

namespace LansaNo.App.Game.Collision
{
    public class Ground : MonoBehaviour, IAttribute
    {
        [SerializeField]
        private Attr _Attr;
        [SerializeField]
        private bool _IsDynamicFriction;
        [SerializeField]
        private float _DynamicFriction;

        private void Start()
        {
            // Reading Collider.material gives that collider its own material instance, so other
            // colliders sharing the asset keep their friction.
            if (_IsDynamicFriction) GetComponentInChildren<Collider>().material.dynamicFriction = _DynamicFriction;
        }
        
        int IAttribute.Attr()
        {
            return AttrUtil.Get(_Attr);
        }
    }
}
