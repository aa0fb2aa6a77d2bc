/*
 * Declares the four attack-related calls that every weapon implementation must provide.
 */
using UnityEngine;
using LansaNo.App.Game.Enemy;

namespace LansaNo.App.Game.Weapon
{
    public interface IWeapon
    {
        void PreAttack(Provider prov);
        void Attack(AttackData data);
        void AttackEnd();
        void MotionEnd();
    }
}
