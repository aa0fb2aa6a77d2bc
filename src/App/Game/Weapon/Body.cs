/*
 * Gives a character a melee hit volume on its own collider. Start caches the collider and disables
 * it, Attack turns it on and AttackEnd turns it off, so the hit is live only between those two
 * calls.
 */
using UnityEngine;
using LansaNo.App.Game.Gimmick;

namespace LansaNo.App.Game.Weapon
{
    public class Body : MonoBehaviour, IWeapon
    {
        /// <summary>
        /// 攻撃判定
        /// </summary>
        private Collider _Collider;

        private void Start()
        {
            this._Collider = this.GetComponent<Collider>();
            this._Collider.enabled = false;

            var attacker = this.GetComponent<Attacker>();
            // Marks the hit with the owning actor's Identifier when an Attacker sits on this same
            // object.
            if (attacker != null) attacker.OwnerId = this.GetComponentInParent<Actor.Provider>().Identifier;
        }

        void IWeapon.PreAttack(Enemy.Provider prov)
        {
        }

        void IWeapon.Attack(AttackData data)
        {
            if (this._Collider.enabled) return;
            this._Collider.enabled = true;
        }

        /// <summary>
        /// 攻撃モーション終了
        /// </summary>
        void IWeapon.AttackEnd()
        {
            this._Collider.enabled = false;
        }

        void IWeapon.MotionEnd()
        {
        }
    }
}
