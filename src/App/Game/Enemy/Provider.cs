/*
 * An enemy provider that adds attack state. IsAttack reads the shared action status stream, and
 * the four direction flags test the signs of AttackDir.
 */
using UnityEngine;
using LansaNo.App.Game.Actor;

namespace LansaNo.App.Game.Enemy
{
    /// <summary>
    /// プロバイダー
    /// </summary>
    public class Provider : Game.Actor.Provider
    {
        /// <summary>攻撃中か</summary>
        public bool IsAttack => _ActionStatusStream.Value == ActionStatus.Attack;
        
        /// <summary>攻撃方向</summary>
        public Vector3 AttackDir { get; set; }

        /// <summary>
        /// R is negative x and L is positive x, so (-1,0,0) reports IsAttackR. A zero component
        /// sets neither flag of its pair.
        /// </summary>
        public bool IsAttackR => AttackDir.x < 0.0f;
        public bool IsAttackL => AttackDir.x > 0.0f;
        public bool IsAttackU => AttackDir.y > 0.0f;
        public bool IsAttackD => AttackDir.y < 0.0f;
    }
}
