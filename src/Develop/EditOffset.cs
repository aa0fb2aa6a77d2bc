/*
 * Keeps an inspector-set target transform with a default offset vector and a current offset
 * vector; the class declares no methods.
 */
using UnityEngine;

namespace LansaNo.Develop
{
    public class EditOffset : MonoBehaviour
    {
        [SerializeField]
        private Transform _Target;
        [SerializeField]
        private Vector3 _DefaultOffset;
        [SerializeField]
        private Vector3 _Offset;
    }
}
