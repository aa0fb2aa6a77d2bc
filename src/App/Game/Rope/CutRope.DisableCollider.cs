/*
 * Turns off _Collider _DelaySec seconds after a cut notification, so the rope stays solid briefly
 * before objects can pass through.
 */
using UnityEngine;
using UniRx;

namespace LansaNo.App.Game.Rope
{
    public class CutRopeDisableCollider : MonoBehaviour, ICutRope
    {
        // 当たり判定を無効にする
        [SerializeField]
        private Collider _Collider;

        [SerializeField]
        private float _DelaySec;

        void ICutRope.Notification()
        {
            Observable.ReturnUnit()
                .Delay(System.TimeSpan.FromSeconds(_DelaySec))
                .Subscribe(_ => _Collider.enabled = false);
        }
    }
}
