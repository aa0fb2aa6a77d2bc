/*
 * Launches a grenade using the Vector3 passed in Param and relaunches it when re-enabled at rest
 * before any hit. On its first hit it spawns an explosion prefab at its position, while ShellBase
 * handles the cleanup.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using LansaNo.App.Game.Collision;

namespace LansaNo.App.Game.Shell
{
    /// <summary>
    /// 弾 (グレネード)
    /// </summary>
    public class ShellGrenade : ShellBase
    {
        /// <summary>
        /// ダメージの種類 (コンタクト)
        /// </summary>
        /// <value>The type of the damage.</value>
        protected override DamageType DamageType
        {
            get { return DamageType.Contact; }
        }

        /// <summary>
        /// 爆発時のプレハブ
        /// </summary>
        [SerializeField]
        GameObject _PrefabExplosion;

        protected override void Start()
        {
            base.Start();

            // Param must hold a boxed Vector3 before Start runs. Unboxing null or another type
            // throws.
            var force = (Vector3) Param;
            var rigid = GetComponent<Rigidbody>();
            // VelocityChange ignores mass, so a Param of (0, 5, 10) becomes that velocity
            // immediately.
            rigid.AddForce(force, ForceMode.VelocityChange);

            var isHit = false;
            // The check runs only when the object is re-enabled, and the launch is reapplied only
            // if the body has stopped.
            this.OnEnableAsObservable()
                .Where(_ => !isHit)
                .Where(_ => rigid.velocity.sqrMagnitude <= Mathf.Epsilon)
                .Subscribe(_ => { rigid.AddForce(force, ForceMode.VelocityChange); });

            _HitStream.Take(1)
                .Subscribe(_ =>
                {
                    // This stops relaunches once the grenade has hit something.
                    isHit = true;
                    Instantiate(
                        _PrefabExplosion,
                        transform.position,
                        Quaternion.identity);
                });
        }
    }
}
