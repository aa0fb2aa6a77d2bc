/*
 * Keeps an inspector-set target transform and a scale vector that defaults to one; the class
 * declares no methods.
 */
using UnityEngine;

namespace LansaNo.Develop
{
    public class EditScale : MonoBehaviour
    {
        [SerializeField]
        private Transform _Target;
        [SerializeField]
        private Vector3 _Scale = Vector3.one;
    }
}
