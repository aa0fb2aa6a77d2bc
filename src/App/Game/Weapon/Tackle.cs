/*
 * Charges the actor along x toward a target. Attack arms the hit collider and stores the attack
 * data. A per-frame Update stream set up in Start then moves the actor's rigidbody toward the
 * target while the actor is fine. AttackEnd stops the body and clears the data, which halts the
 * charge.
 */
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using LansaNo.Ext;

namespace LansaNo.App.Game.Weapon
{
    public class Tackle : MonoBehaviour, IWeapon
    {
        [SerializeField]
        private float _Speed = 1.0f;

        [SerializeField]
        private Collider _Collider;

        [SerializeField]
        private float _OffsetDistance;

        private AttackData _Data;

        private void Start()
        {
            this._Collider.enabled = false;
            var prov = this.GetComponent<Actor.Provider>();
            var target = Vector3.zero;
            var dir = Vector3.zero;
            var pos = Vector3.zero;
            this.UpdateAsObservable()
                .Where(_ => prov.IsFine)
                .Where(_ => this._Data != null)
                .Subscribe(_ =>
                {
                    target = this._Data.Target.Rigid.position;
                    // Stops _OffsetDistance short on the near side: with target x 10 and offset 2,
                    // an actor at 15 heads for 12, and one at 5 heads for 8.
                    if (prov.Rigid.position.x >= target.x)
                        target.x += this._OffsetDistance;
                    else 
                        target.x -= this._OffsetDistance;
                    dir = (target - prov.Rigid.position).normalized;
                    // Only x is kept and the vector is not renormalized, so a target that differs
                    // in y or z shortens the x step.
                    dir.y = dir.z = 0;
                    pos = prov.Rigid.position + dir * this._Speed * Time.deltaTime;
                    // Clamps the position so one frame's step cannot pass the goal's x.
                    if (dir.x >= 0) pos.x = Mathf.Min(target.x, pos.x);
                    else pos.x = Mathf.Max(target.x, pos.x);
                    prov.Rigid.MovePosition(pos);
                });
        }

        void IWeapon.PreAttack(Enemy.Provider prov)
        {
            this.transform.rotation = Quaternion.Euler(0, prov.IsAttackR ? -90 : 90, 0);
            this._Collider.enabled = false;
        }

        void IWeapon.Attack(AttackData data)
        {
            // Ignores repeat calls while the hit is armed, as well as calls with no target or a
            // target that is neither fine nor caught.
            if (this._Collider.enabled) return;
            if (data.Target == null) return;
            if (!data.Target.IsFine && !data.Target.IsCaught) return;
            this._Collider.enabled = true;
            this._Data = data;
        }

        /// <summary>
        /// 攻撃モーション終了
        /// </summary>
        void IWeapon.AttackEnd()
        {
            this.GetComponent<Actor.Provider>().Rigid.velocity = Vector3.zero;
            this._Collider.enabled = false;
            this._Data = null;
        }

        void IWeapon.MotionEnd()
        {
        }
    }
}
