/*
 * Keeps inspector references to root, board and hook transforms, plus an angle that defaults to
 * 180 and a length scale that defaults to 1.62; the class declares no methods.
 */
using UnityEngine;

namespace LansaNo.Develop
{
    public class EditBridgeSmall : MonoBehaviour
    {
        [SerializeField]
        private Transform _Root;
        [SerializeField]
        private Transform _Board;
        [SerializeField]
        private Transform _Hook;
        [SerializeField]
        private float _Angle = 180.0f;
        [SerializeField]
        private float _LengthScale = 1.62f;
    }
}
