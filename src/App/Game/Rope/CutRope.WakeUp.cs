/*
 * On a cut notification, applies a tiny downward force so a sleeping Rigidbody wakes and resumes
 * simulation.
 */
using UnityEngine;

namespace LansaNo.App.Game.Rope
{
    public class CutRopeWakeUp : MonoBehaviour, ICutRope
    {
        [SerializeField]
        private Rigidbody _Rigid;

        void ICutRope.Notification()
        {
            // WakeUpを起動する
            _Rigid.AddForce(Vector3.down * 0.0001f);
        }
    }
}
