/*
 * Relays animation-timed events to subscribers: SendEvent pushes an attack or attack-end signal
 * into a lazily created stream that OnEvent hands out.
 */
using System;
using UniRx;
using UnityEngine;

namespace LansaNo.App.Game
{
    public class AnimEvent : MonoBehaviour
    {
        private Subject<EventType> _Stream;
        
        public enum EventType
        {
            // ====================================================================
            /*
             * 攻撃
             */
            Attack,     // 攻撃

            // ====================================================================
            /*
             * 攻撃終了
             */
            AttackEnd,  // 攻撃終了
        }
        
        // ====================================================================
        /*
         * イベント発行
         */
        public void SendEvent( EventType type )
        {
            // Events sent before any OnEvent call are dropped, because the stream does not exist
            // yet.
            _Stream?.OnNext( type );
        }

        // ====================================================================
        /*
         * 通知受取り
         */
        public IObservable<EventType> OnEvent()
        {
            // Creates the stream on first request; later calls return the same one, so all
            // subscribers share it.
            return _Stream ?? ( _Stream = new Subject<EventType>() );
        }
    }
}
