/*
 * Drives the enemy's Unity Animator parameters from the Provider's action-status changes and from
 * animator state callbacks. On start it marks the actor as grounded and binds extra parameters for
 * the attack directions and an eat flag. When the provider enters an attack, movement speed is
 * zeroed and the general attack trigger fires, along with at most one directional trigger. When an
 * Attack-tagged state exits near its end, the provider moves to AttackEnd. Entering Follow while
 * fine sets Eat, and each update of an Eat-tagged state either keeps moving at the provider's
 * speed or clears Eat.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.App.Game.Enemy
{
    /// <summary>
    /// Animation制御.
    /// </summary>
    public class Animator : Actor.Animator
    {
        /// <summary>
        /// Holds the enemy-only animator parameters, used alongside the base _Param set.
        /// </summary>
        protected class ParametersEx
        {
            public Actor.Parameter<Actor.trigger> Attack { get; set; }
            public Actor.Parameter<Actor.trigger> AttackR { get; set; }
            public Actor.Parameter<Actor.trigger> AttackL { get; set; }
            public Actor.Parameter<Actor.trigger> AttackU { get; set; }
            public Actor.Parameter<Actor.trigger> AttackD { get; set; }
            public Actor.Parameter<bool> Eat { get; set; }

            /// <summary>
            /// Each parameter is bound by name, so these strings must match the parameter names in
            /// the animator controller.
            /// </summary>
            public ParametersEx(UnityEngine.Animator anim)
            {
                Attack = new Actor.Parameter<Actor.trigger>(anim, "Attack");
                AttackR = new Actor.Parameter<Actor.trigger>(anim, "Attack_R");
                AttackL = new Actor.Parameter<Actor.trigger>(anim, "Attack_L");
                AttackU = new Actor.Parameter<Actor.trigger>(anim, "Attack_Up");
                AttackD = new Actor.Parameter<Actor.trigger>(anim, "Attack_Down");
                Eat = new Actor.Parameter<bool>(anim, "Eat");
            }
        }


        private ParametersEx _ParamEx;

        protected override void Start()
        {
            base.Start();

            var prov = GetComponent<Provider>();
            // GetBehaviour yields null when the controller has no such behaviour, and the later
            // `?.` calls then skip both state-based subscriptions.
            var animBehaviour = prov.Anim.GetBehaviour<ObservableStateMachineTrigger>();

            _Param.Grounded.Set(true);

            _ParamEx = new ParametersEx(prov.Anim);

            prov.OnActionStatusObservable
                .Where(_ => prov.IsAttack)
                .Subscribe(_ =>
                {
                    _Param.MoveSpeed.Set(0f);
                    _ParamEx.Attack.Set(default(Actor.trigger));
                    // Checks run in the order R, L, Up, Down, so only the first flag that is true
                    // fires its directional trigger.
                    if (prov.IsAttackR)
                        _ParamEx.AttackR.Set(default(Actor.trigger));
                    else if (prov.IsAttackL)
                        _ParamEx.AttackL.Set(default(Actor.trigger));
                    else if (prov.IsAttackU)
                        _ParamEx.AttackU.Set(default(Actor.trigger));
                    else if (prov.IsAttackD)
                        _ParamEx.AttackD.Set(default(Actor.trigger));
                });

            // Both the Attack tag and normalizedTime >= 0.9 must hold. An attack state left
            // halfway (0.5) therefore does not end the attack.
            animBehaviour?.OnStateExitAsObservable()
                .Where(_ => prov.IsAttack)
                .Where(x => x.StateInfo.IsTag("Attack"))
                .Where(x => x.StateInfo.normalizedTime >= 0.9f)
                .Subscribe(_ =>
                {
                    prov.SetActionStatus(Actor.ActionStatus.AttackEnd);
                });

            prov.OnActionStatusObservable
                .Where(_ => prov.IsFine)
                .Where(x => x == Actor.ActionStatus.Follow)
                .Subscribe(_ =>
                {
                    _ParamEx.Eat.Set(true);
                });

            // Runs on every update of an Eat-tagged state while the actor is fine.
            animBehaviour?.OnStateUpdateAsObservable()
                .Where(x => x.StateInfo.IsTag("Eat"))
                .Where(_ => prov.IsFine)
                .Subscribe(_ =>
                {
                    // While following, the animation speed tracks the provider's move speed. Any
                    // other status clears Eat so the animator can leave the eating state.
                    if (prov.GetActionStatus == Actor.ActionStatus.Follow)
                    {
                        _Param.MoveSpeed.Set(prov.MoveSpeed);
                        return;
                    }

                    _ParamEx.Eat.Set(false);
                });
        }
    }
}
