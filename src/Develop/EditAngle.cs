/*
 * Keeps an inspector-set target transform, Euler angles and a flag; the class declares no methods.
 */
using UnityEngine;

namespace LansaNo.Develop
{
    public class EditAngle : MonoBehaviour
    {
        [SerializeField]
        private Transform _Target;
        [SerializeField]
        private Vector3 _Euler;
        [SerializeField]
        private bool _IsY;
    }
}
