/*
 * Attacks with a knife by spawning a separate attack shell at the joint the knife is bound to.
 * PreAttack shows the knife. Attack spawns the shell, hides the knife and stops the shell
 * colliding with its owner, and MotionEnd shows the knife again once the motion is over.
 */
using System.Linq;
using UnityEngine;
using LansaNo.Ext;

namespace LansaNo.App.Game.Weapon
{
    /// <summary>
    /// ナイフクラス
    /// </summary>
    public class Knife : MonoBehaviour, IWeapon
    {
        [SerializeField]
        private GameObject _Shell;

        [SerializeField]
        private Transform _Joint;

        private void Start()
        {
            // The knife follows _Joint from Start on, and Attack spawns its shell from that
            // joint's world position.
            this.transform.parent = this._Joint;
            this.transform.localPosition = Vector3.zero;
            this.transform.localRotation = Quaternion.identity;
        }
        
        void IWeapon.PreAttack(Enemy.Provider prov)
        {
            this.gameObject.SetActiveChild(true);
        }

        /// <summary>
        /// 攻撃開始
        /// </summary>
        void IWeapon.Attack(AttackData data)
        {
            //攻撃用のシェルを生成
            var pos = this._Joint.position;
            var rotate = Quaternion.LookRotation(data.Dir);
            // Any nonzero vertical component adds a 90-degree turn about world Y. It is multiplied
            // on the left, so it acts in world space rather than on the local axes.
            if (Mathf.Abs(data.Dir.y) > 0)
                rotate = Quaternion.Euler(0, 90, 0) * rotate;
            var shell = Instantiate(_Shell, pos, rotate);
            var attacker = shell?.GetComponentInChildren<Gimmick.Attacker>();
            if (attacker != null) attacker.OwnerId = this.GetComponentInParent<Actor.Provider>().Identifier;
            //武器が終わったら非表示にする
            this.gameObject.SetActiveChild(false);
            //ナイフと生成したオブジェクトと持ち主の当たり判定は無視させる
            var collOwner = this.GetComponentInParent<Actor.Provider>().GetComponentsInChildren<Collider>().ToList();
            var collShell = shell.GetComponentsInChildren<Collider>().ToList();
            // Every owner collider is paired with every shell collider, so the shell cannot hit
            // the actor holding the knife.
            collOwner.ForEach(x => collShell.ForEach(y => Physics.IgnoreCollision(x, y)));
        }

        /// <summary>
        /// 攻撃モーション終了
        /// </summary>
        void IWeapon.AttackEnd()
        {
        }

        /// <summary>
        /// モーション終了時
        /// </summary>
        void IWeapon.MotionEnd()
        {
            //モーション終了時、武器を表示する
            this.gameObject.SetActiveChild(true);
        }
    }
}
