/*
 * Holds one action handed to an actor: its type, a target position, a collider that bounds where
 * the action applies, and start and finish callbacks. Both callbacks get defaults in the
 * constructor, so callers can invoke them without a null check.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LansaNo.App.Game.Actor
{
    public abstract class ActionBase
    {
    }
    
    /// <summary>
    /// アクションデータ
    /// </summary>
    public class ActionData : ActionBase
    {
        /// <summary>アクション開始</summary>
        public UnityAction OnStart;   
        
        /// <summary>アクション終了</summary>
        public UnityAction OnFinished;

        public ActionData()
        {
            // Until a caller replaces this delegate, invoking OnStart sets IsStarted. Once it is
            // replaced, IsStarted is only set if the new handler calls Started itself.
            OnStart = Started;
            OnFinished = () => {};
        }

        /// <summary>アクションタイプ</summary>
        public ActionType ActionType { get; set; }

        /// <summary>移動先座標</summary>
        public Vector3 TargetPos { get; set; }
        
        /// <summary>ターゲット有効範囲取得のコライダー</summary>
        public UnityEngine.Collider Collider { get; set; }

        /// <summary>アクション開始チェック</summary>
        public bool IsStarted { get; set; }

        /// <summary>
        /// アクション開始
        /// </summary>
        public void Started()
        {
            IsStarted = true;
        }
    }
}
