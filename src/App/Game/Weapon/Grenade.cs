/*
 * Holds a grenade in one of the character's hands and throws it. PreAttack moves it to the hand
 * the enemy provider picks and shows it. Attack spawns the shell with an offset and force mirrored
 * to the facing side, then hides the held model, and MotionEnd shows it again for the next throw.
 * Start must run first, because Attack uses the actor provider that Start caches.
 */
using System.Linq;
using UnityEngine;
using LansaNo.Ext;

namespace LansaNo.App.Game.Weapon
{
    /// <summary>
    /// 手榴弾クラス
    /// </summary>
    public class Grenade : MonoBehaviour, IWeapon
    {
        [SerializeField] private GameObject _Shell;

        [SerializeField] private Transform _LeftHand;

        [SerializeField] private Transform _RightHand;

        [SerializeField] private Vector3 _Offset;

        [SerializeField] private Vector3 _Force;

        /// <summary>
        /// キャラクター本体
        /// </summary>
        private Actor.Provider _ParentProv;

        private void Start()
        {
            this.transform.parent = this._LeftHand;
            this.transform.localPosition = Vector3.zero;
            this.transform.localRotation = Quaternion.identity;
            this._ParentProv = this.GetComponentInParent<Actor.Provider>();
        }

        void IWeapon.PreAttack(Enemy.Provider prov)
        {
            // IsAttackL true selects the left hand, otherwise the right; the local pose is reset
            // so the grenade sits exactly on the hand.
            this.transform.parent = prov.IsAttackL
                ? this._LeftHand
                : this._RightHand;
            this.transform.localPosition = Vector3.zero;
            this.transform.localRotation = Quaternion.identity;
            this.gameObject.SetActiveChild(true);
            //仮の正面向き
            this._ParentProv.transform.rotation = Quaternion.LookRotation(Vector3.back);
        }

        /// <summary>
        /// 発射
        /// </summary>
        void IWeapon.Attack(AttackData data)
        {
            var pos = this._ParentProv.transform.position;
            var offset = this._Offset;
            // Mirrors the offset on x by facing: with _Offset (0.5, 1, 0) and Dir.x of -1 it
            // becomes (-0.5, 1, 0). A Dir.x of 0 counts as facing right.
            offset.x *= data.Dir.x >= 0 ? 1 : -1;
            //弾を生成、発射
            var shell = Instantiate(this._Shell, pos + offset, Quaternion.LookRotation(data.Dir),
                                    this._ParentProv.transform.parent);
            // The shell was created under the actor's parent, so it does not move with the actor;
            // its Attacker, if any, carries the actor's Identifier.
            var attacker = shell?.GetComponentInChildren<Gimmick.Attacker>();
            if (attacker != null) attacker.OwnerId = this._ParentProv.Identifier;
            // The throw force is mirrored the same way as the offset and handed to the shell's
            // ShellBase as Param.
            var force = this._Force;
            force.x *= data.Dir.x >= 0 ? 1 : -1;
            shell.GetComponentInChildren<Shell.ShellBase>().Param = force;
            //弾発射が終わったら非表示にする
            this.gameObject.SetActiveChild(false);
            //手榴弾と生成したオブジェクトと持ち主の当たり判定は無視させる
            var collOwner = this._ParentProv.GetComponentsInChildren<Collider>().ToList();
            var collShell = shell.GetComponentsInChildren<Collider>().ToList();
            // Turns off collision for every owner collider against every shell collider, so the
            // throw cannot hit its thrower.
            collOwner.ForEach(x => collShell.ForEach(y => Physics.IgnoreCollision(x, y)));
        }

        void IWeapon.AttackEnd()
        {
        }

        void IWeapon.MotionEnd()
        {
            //弾を補充させる
            this.gameObject.SetActiveChild(true);
        }
    }
}
