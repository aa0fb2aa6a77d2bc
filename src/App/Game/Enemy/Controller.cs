/*
 * Starts each enemy as fine, moving and grounded on Awake, and sends a landing from Ground status
 * back to Move.
 */
using UnityEngine;
using UniRx.Triggers;

namespace LansaNo.App.Game.Enemy
{
    /// <summary>
    /// 敵操作.
    /// </summary>
    public class Controller : Actor.Controller
    {
        protected override void Awake()
        {
            base.Awake();

            // プロバイダのステータスを設定.
            _Prov.SetStatus(Actor.Status.Fine);
            _Prov.SetActionStatus(Actor.ActionStatus.Move);
            _Prov.IsGrounded = true;
        }

        /// <summary>
        /// 着地.
        /// </summary>
        protected override void OnLanding()
        {
            // Only the Ground status is changed; other statuses are left as they are on landing.
            if (_Prov.GetActionStatus == Actor.ActionStatus.Ground)
                _Prov.SetActionStatus(Actor.ActionStatus.Move);
        }
    }
}
