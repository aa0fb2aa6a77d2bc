/*
 * Fires shells from a fixed muzzle and never moves to a hand. PreAttack only turns the owning
 * actor to face -Z, and Attack spawns a shell at the muzzle, aimed along the attack direction.
 */
using UnityEngine;
using LansaNo.Ext;

namespace LansaNo.App.Game.Weapon
{
    /// <summary>
    /// ランチャークラス
    /// </summary>
    public class Launcher : MonoBehaviour, IWeapon
    {
        /// <summary>
        /// 弾発射位置
        /// </summary>
        [SerializeField] private GameObject _Muzzle;

        /// <summary>
        /// 弾
        /// </summary>
        [SerializeField] private GameObject _Shell;

        void IWeapon.PreAttack(Enemy.Provider prov)
        {
            //仮の正面向き
            this.GetComponentInParent<Actor.Provider>().transform.rotation = Quaternion.LookRotation(Vector3.back);
        }

        /// <summary>
        /// 発射
        /// </summary>
        void IWeapon.Attack(AttackData data)
        {
            //弾を生成、発射
            var attacker = Instantiate(this._Shell, this._Muzzle.transform.position, Quaternion.LookRotation(data.Dir))?.GetComponentInChildren<Gimmick.Attacker>();
            // Ownership is set only if the spawned shell has an Attacker in its hierarchy.
            if (attacker != null) attacker.OwnerId = this.GetComponentInParent<Actor.Provider>().Identifier;
        }

        void IWeapon.AttackEnd()
        {
        }

        void IWeapon.MotionEnd()
        {
        }
    }
}
