/*
 * Mounts a gun in a hand and fires single shells. Start parks it in the left hand, and PreAttack
 * moves it to the hand the enemy provider picks and turns the whole actor to face -Z. Attack then
 * spawns a shell at the muzzle, aimed along the attack direction.
 */
using UnityEngine;
using LansaNo.Ext;

namespace LansaNo.App.Game.Weapon
{
    /// <summary>
    /// 銃クラス
    /// </summary>
    public class Gun : MonoBehaviour, IWeapon
    {
        /// <summary>
        /// 弾発射位置
        /// </summary>
        [SerializeField] private GameObject _Muzzle;

        /// <summary>
        /// 弾
        /// </summary>
        [SerializeField] private GameObject _Shell;

        /// <summary>
        /// 左手
        /// </summary>
        [SerializeField] private Transform _LeftHand;

        /// <summary>
        /// 右手
        /// </summary>
        [SerializeField] private Transform _RightHand;

        private void Start()
        {
            this.transform.parent = this._LeftHand;
            this.transform.localPosition = Vector3.zero;
            this.transform.localRotation = Quaternion.identity;
        }

        void IWeapon.PreAttack(Enemy.Provider prov)
        {
            // Unlike the grenade, the test here is IsAttackR: true selects the right hand,
            // otherwise the left.
            this.transform.parent = prov.IsAttackR
                ? this._RightHand
                : this._LeftHand;
            this.transform.localPosition = Vector3.zero;
            this.transform.localRotation = Quaternion.identity;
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
            // The shell is spawned without a parent at the muzzle's world position; its Attacker,
            // if any, gets the actor's Identifier.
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
