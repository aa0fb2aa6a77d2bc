/*
 * Fires attacks on a fixed timer instead of searching for targets. While fine, elapsed time
 * accumulates, and every _Interval seconds any running attack is reset to Ground or Air. Then the
 * fixed direction is set, the status becomes Attack and the weapons get PreAttack. Animation
 * Attack and AttackEnd events are forwarded to the weapons, and AttackEnd status sends MotionEnd
 * and returns the actor to Ground or Air.
 */
using UnityEngine;
using System.Linq;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.App.Game.Enemy
{
    /// <summary>
    /// オート攻撃.
    /// </summary>
    public class AttackerAuto : MonoBehaviour
    {
        [SerializeField]
        private Vector3 _Direction = default;
        [SerializeField]
        private float _Interval = 1.0f;

        // Use this for initialization
        private void Start()
        {
            var prov = GetComponent<Provider>();
            var weapon = GetComponentsInChildren<Weapon.IWeapon>().ToList();
            // Time only accumulates while the actor is fine.
            var timer = 0f;

            this.UpdateAsObservable()
                .Where(_ => prov.IsFine)
                .Do(_ => timer += Time.deltaTime)
                .Where(_ => timer >= _Interval)
                .Subscribe(_ =>
                {
                    // Subtracting keeps the overshoot. With an interval of 1.0, a timer of 1.03
                    // becomes 0.03, and at most one attack starts per frame.
                    timer -= _Interval;

                    // Leaving Attack first lets the next Attack status be set anew even while one
                    // is still running.
                    if (prov.IsAttack)
                    {
                        if (prov.IsGrounded)
                            prov.SetActionStatus(Actor.ActionStatus.Ground);
                        else
                            prov.SetActionStatus(Actor.ActionStatus.Air);
                    }

                    prov.AttackDir = _Direction;
                    prov.SetActionStatus(Actor.ActionStatus.Attack);
                    weapon.ForEach(y => { y.PreAttack(prov); });
                })
                .AddTo(this);

            GetComponentInChildren<AnimEvent>()?
                .OnEvent()
                .Where(x => x == AnimEvent.EventType.Attack)
                .Subscribe(_ =>
                {
                    // No target is passed; weapons only get the fixed direction.
                    weapon.ForEach(x => x?.Attack(new Weapon.AttackData { Dir = prov.AttackDir }));
                });

            GetComponentInChildren<AnimEvent>()?
                .OnEvent()
                .Where(x => x == AnimEvent.EventType.AttackEnd)
                .Subscribe(_ =>
                {
                    weapon.ForEach(x => x?.AttackEnd());
                });

            prov.OnActionStatusObservable
                .Where(x => x == Actor.ActionStatus.AttackEnd)
                .Subscribe(_ =>
                {
                    weapon.ForEach(x => x?.MotionEnd());
                    if (prov.IsGrounded)
                        prov.SetActionStatus(Actor.ActionStatus.Ground);
                    else
                        prov.SetActionStatus(Actor.ActionStatus.Air);
                });
        }
    }
}
