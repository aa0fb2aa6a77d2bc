/*
 * Passes a cut notification on to the first ICutRope on _Target, so one cut can reach components
 * on another object.
 */
using UnityEngine;
using LansaNo.Ext;

namespace LansaNo.App.Game.Rope
{
    // 切られた時中継
    public class CutRopeRelay : MonoBehaviour, ICutRope
    {
        [SerializeField]
        private GameObject _Target;

        void ICutRope.Notification()
        {
            _Target.GetComponent<ICutRope>().Notification();
        }
    }
}
