/*
 * On a cut notification, tells the physics engine to ignore contacts between _Collider0 and
 * _Collider1 from then on.
 */
using UnityEngine;

namespace LansaNo.App.Game.Rope
{
    public class CutRopeIgnoreCollider : MonoBehaviour, ICutRope
    {
        // 当たり判定を無視する
        [SerializeField]
        private Collider _Collider0;

        // 当たり判定を無視する
        [SerializeField]
        private Collider _Collider1;

        void ICutRope.Notification()
        {
            Physics.IgnoreCollision(_Collider0, _Collider1);
        }
    }
}
