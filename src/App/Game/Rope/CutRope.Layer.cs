/*
 * On a cut notification, moves this object to layer _Layer, unless it still carries a Joint, in
 * which case nothing changes.
 */
using UnityEngine;
using LansaNo.Ext;

namespace LansaNo.App.Game.Rope
{
    // 切られた時にレイヤーを変更する
    public class CutRopeLayer : MonoBehaviour, ICutRope
    {
        [SerializeField]
        private int _Layer;

        void ICutRope.Notification()
        {
            // ジョイントがある場合はレイヤーを変えない
            if(GetComponent<Joint>() != null)
            {
                return;
            }

            gameObject.SetLayer(_Layer);
        }
    }
}
