/*
 * Each frame, while the actor is fine, its eyes are active and its action may change, box-casts
 * from the eyes along each configured direction. It starts an attack toward the first direction
 * that finds a new actor target. The chosen target lives in a local variable captured by the cast
 * closure, the per-frame gate and the animation-event handlers. Attack events hand it to every
 * weapon, and AttackEnd events clear it so it can be picked again. Reaching AttackEnd status sends
 * MotionEnd to the weapons and returns the actor to Ground or Air, and death ends any weapon
 * attack.
 */
using UnityEngine;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using LansaNo.App.Game.Collision;

namespace LansaNo.App.Game.Enemy
{
    /// <summary>
    /// 攻撃者制御.
    /// </summary>
    public class Attacker : MonoBehaviour
    {
        /// <summary>
        /// Half size of the cast box. The default is thin in x and y and 0.5 deep in z.
        /// </summary>
        [SerializeField]
        private Vector3 _HalfExtents = new Vector3(0.01f, 0.01f, 0.5f);
        [SerializeField]
        private float _MaxDistance = 10f;
        /// <summary>
        /// Origin of every cast; its active state also gates the search.
        /// </summary>
        [SerializeField]
        private Transform _Eyes = default;
        /// <summary>
        /// Directions tried in list order each frame. The first one that yields a target wins and
        /// the rest are skipped.
        /// </summary>
        [SerializeField]
        private System.Collections.Generic.List<Vector3> _Direction = default;
        /// <summary>
        /// When set, a running attack is first reset to Ground or Air, so a new target restarts the
        /// Attack status.
        /// </summary>
        [SerializeField]
        private bool _IsCancel = default;

        // Use this for initialization
        private void Start()
        {
            // One buffer reused by every cast, so at most 16 hits per cast are considered.
            var results = new RaycastHit[16];
            var result = new RaycastHit();
            var tmp = new RaycastHit();
            var mask = Layer.Exclusive("Rope") & Layer.Exclusive("Shell");
            var prov = GetComponent<Provider>();
            var weapon = GetComponentsInChildren<Weapon.IWeapon>().ToList();
            // provTarget persists across frames and callbacks. provTmp keeps the last candidate
            // inspected by the loop, which the checks after it rely on.
            Actor.Provider provTarget = null;
            Actor.Provider provTmp = provTarget;
            var changeActionStream = new Subject<Vector3>();

            var ignoreAttr = AttrUtil.Get(Attr.Wall, Attr.ForeWall);

            // Returns true only when the nearest usable hit is a living actor with a different
            // identifier from this one. It must also differ from the current target and, if a
            // target exists, be human or no farther away. On true it replaces provTarget.
            var checkCast = new System.Func<Vector3, bool>(dir =>
            {
                var num = Physics.BoxCastNonAlloc(_Eyes.position, _HalfExtents, dir, results, Quaternion.identity, _MaxDistance, mask, QueryTriggerInteraction.Ignore);
                if (num == 0)
                    return false;

                // Sorts hits by ascending distance in place. For example, distances 5, 2, 8 become
                // 2, 5, 8.
                for (int i = 0; i < num; i++)
                    for (int j = i + 1; j < num; j++)
                        if (results[j].distance < results[i].distance)
                        {
                            tmp = results[i];
                            results[i] = results[j];
                            results[j] = tmp;
                        }

                var flag = false;
                for(int i = 0; i<num; i++)
                {
                    // 自分は省く.
                    if (results[i].transform.gameObject.GetHashCode() == gameObject.GetHashCode())
                        continue;

                    // Searched from the parent so that a child collider resolves to its actor.
                    provTmp = results[i].collider.gameObject.GetComponentInParent<Actor.Provider>();

                    if (provTmp != null)
                    {
                        if (prov.Identifier == provTmp.Identifier)
                            continue;

                        if (provTmp != null)
                            if (!provTmp.IsAlive)
                                continue;
                    }

                    // 攻撃無視属性は次を見る.
                    var att = results[i].transform.GetComponent<IAttribute>();
                    // Wall and fore-wall hits are skipped, so the cast sees past them.
                    if (att != null)
                        if (AttrUtil.Check(att.Attr(), ignoreAttr))
                            continue;

                    result = results[i];
                    flag = true;
                    break;
                }
                // A nearer hit with no Provider and no ignored attribute is still taken as the
                // result. It then fails the null check below, so it hides actors behind it.
                if (flag == false)
                    return false;

                // 以降は攻撃対象が見つかっている状態です.

                if (provTmp == null)
                    return false;

                // 前回と同じターゲットは除外.
                if (provTmp == provTarget)
                    return false;

                // A non-human candidate replaces the current target only if it is not farther,
                // comparing squared distances. Candidate at 3 and target at 2 gives 9 > 4, so it
                // is rejected; a human candidate always switches.
                if (provTarget != null)
                {
                    if (!provTmp.IsHuman)
                    {
                        var l0 = ((provTmp.transform.position - transform.position).sqrMagnitude);
                        var l1 = (provTarget.transform.position - transform.position).sqrMagnitude;
                        if (l0 > l1)
                            return false;
                    }
                }

                // 自分と違う場合は攻撃開始.
                if (prov.Identifier != provTmp.Identifier)
                {
                    provTarget = provTmp;
                    return true;
                }

                return false;
            });

            changeActionStream
                .Subscribe(x =>
                {
                    // The direction is stored before the status change, so the Attack handlers and
                    // weapons read the new value.
                    prov.AttackDir = x;

                    if (_IsCancel)
                        if (prov.IsAttack)
                        {
                            if (prov.IsGrounded)
                                prov.SetActionStatus(Actor.ActionStatus.Ground);
                            else
                                prov.SetActionStatus(Actor.ActionStatus.Air);
                        }

                    prov.SetActionStatus(Actor.ActionStatus.Attack);
                    // Weapons are prepared only after the status has become Attack.
                    weapon.ForEach(y => { y.PreAttack(prov); });
                });

            this.UpdateAsObservable()
                .Where(_ => prov.IsFine)
                .Where(_ => _Eyes.gameObject.activeSelf)
                .Where(_ => !prov.IsDontChangeAction)
                .Where(_ => (provTarget == null) || (provTarget.Identifier != Actor.Identifier.Null))
                .Subscribe(_ =>
                {
                    foreach(var dir in _Direction) {
                        // 検索.
                        var flag = checkCast(dir);
                        if (flag)
                        {
                            changeActionStream.OnNext(dir);
                            break;
                        }
                    }
                });

            GetComponentInChildren<AnimEvent>()?
                .OnEvent()
                .Where(x => x == AnimEvent.EventType.Attack)
                .Subscribe(_ =>
                {
                    // Each weapon receives the stored direction and the current target.
                    weapon.ForEach(x => x?.Attack(new Weapon.AttackData { Dir = prov.AttackDir, Target = provTarget }));
                });

            GetComponentInChildren<AnimEvent>()?
                .OnEvent()
                .Where(x => x == AnimEvent.EventType.AttackEnd)
                .Subscribe(_ =>
                {
                    // Clearing the target lets the same actor be chosen again by a later search.
                    provTarget = null;
                    weapon.ForEach(x => x?.AttackEnd());
                });

            prov.OnActionStatusObservable
                .Where(x => x == Actor.ActionStatus.AttackEnd)
                .Subscribe(_ =>
                {
                    // Weapons finish their motion before the status leaves AttackEnd for Ground or
                    // Air.
                    weapon.ForEach(x => x?.MotionEnd());
                    if (prov.IsGrounded)
                        prov.SetActionStatus(Actor.ActionStatus.Ground);
                    else
                        prov.SetActionStatus(Actor.ActionStatus.Air);
                });

            prov.OnStatusObservable
                .Where(x => x == Actor.Status.Dead)
                .Subscribe(_ =>
                {
                    // Dying ends the attack on every weapon.
                    weapon.ForEach(x => x?.AttackEnd());
                });
        }
    }
}
