/*
 * Makes an enemy notice an object of the chosen kind, food or decoy, and walk beside it. Two
 * detection passes run each frame while the Provider is fine, not attacking, and neither airborne
 * nor already following. The first is a box cast from the eyes to the right and then to the left,
 * and the second is an overlap test on the enemy's own BoxCollider. A nearly still match from
 * either pass is pushed into a subject that stores it as the target and sets Follow. A third
 * per-frame loop then steers toward a point beside the target and leaves Follow once the object
 * moves fast.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using LansaNo.App.Game.Actor;
using LansaNo.App.Game.Collision;
using LansaNo.App.Game.Weapon;
using System.Linq;
using Collider = UnityEngine.Collider;

namespace LansaNo.App.Game.Enemy
{
    public class Follower : MonoBehaviour
    {
        /// <summary>
        /// This limit is compared with squared speed, so it allows a speed of about 1.73, and the
        /// follow loop lets go at twice this value, a speed of about 2.45.
        /// </summary>
        const float ThresholdFoodsStop = 3.0f;

        enum Type
        {
            Foods,
            Decoy,
        }

        [SerializeField]
        Transform _Eyes;

        [SerializeField]
        Vector3 _HalfExtents = new Vector3(0.01f, 0.01f, 0.5f);

        [SerializeField]
        Vector3 _Offset = new Vector3(0, 0.29f, 0);

        [SerializeField]
        float _MaxDistance = 10;

        [SerializeField]
        float _Speed = 1.0f;

        [SerializeField]
        float _OffsetDistance;

        [SerializeField]
        Type _Type;

        void Start()
        {
            var mask = Layer.Mask("Detection") | Layer.Mask("IgnoreRope") | Layer.Mask("Default");

            var attrCheck = _Type == Type.Foods ?
                AttrUtil.Get(Attr.Foods) :
                AttrUtil.Get(Attr.Decoy);

            var prov = GetComponent<Provider>();
            RaycastHit tmp;
            RaycastHit result = new RaycastHit();

            var weapons = GetComponentsInChildren<IWeapon>().ToList();
            // Detection pauses during Follow, so once a target is set it is not replaced until
            // Follow ends.
            var updateStream = this.UpdateAsObservable()
                .Where(_ => prov.IsFine)
                .Where(_ => !prov.IsAttack)
                .Where(_ => prov.GetActionStatus != ActionStatus.Air)
                .Where(_ => prov.GetActionStatus != ActionStatus.Follow)
                ;

            // Every closure below shares these locals. In the overlap pass, i must keep the
            // matching index between its filter and its subscriber within the same frame.
            IAttribute attr = null;
            var changeActionStream = new Subject<Transform>();
            Transform targetTrans = null;
            Rigidbody rigidFood = null;
            int i = 0, num = 0;
            var raycastHits = new RaycastHit[8];
            tmp = new RaycastHit();
            // Returns true only when the nearest hit in the given direction that carries a
            // matching IAttribute is reached before any solid collider and its Rigidbody is slow
            // enough. The result and rigidFood locals keep that hit for the caller.
            var checkCast = new System.Func<Vector3, bool>(checkDir =>
            {
                num = Physics.BoxCastNonAlloc(_Eyes.position + _Offset, _HalfExtents, checkDir, raycastHits, Quaternion.identity, _MaxDistance, mask, QueryTriggerInteraction.Collide);
                if (num == 0)
                {
                    return false;
                }

                //ソートする
                i = 0;
                // The NonAlloc hits are not guaranteed to be in distance order, so a swap sort
                // orders the first num entries by ascending distance: distances 4, 1, 2 become 1,
                // 2, 4.
                while (i < num)
                {
                    for (int j = i + 1; j < num; j++)
                    {
                        if (raycastHits[j].distance < raycastHits[i].distance)
                        {
                            tmp = raycastHits[i];
                            raycastHits[i] = raycastHits[j];
                            raycastHits[j] = tmp;
                        }
                    }

                    i++;
                }

                rigidFood = null;
                for (i = 0; i < num; ++i)
                {
                    // A non-trigger collider met before any match blocks the view, so the cast
                    // fails even if a match lies farther away.
                    if (!raycastHits[i].collider.isTrigger)
                    {
                        return false;
                    }

                    attr = raycastHits[i].collider.gameObject.GetComponentInParent<IAttribute>();
                    if (attr != null && AttrUtil.Check(attr.Attr(), attrCheck))
                    {
                        result = raycastHits[i];
                        rigidFood = result.collider.GetComponentInParent<Rigidbody>();
                        break;
                    }
                }

                if (rigidFood == null)
                {
                    return false;
                }

                // A match with no Rigidbody in its parents never qualifies. A velocity of (1, 1,
                // 0) gives a squared speed of 2 and passes, while (2, 0, 0) gives 4 and fails.
                return rigidFood.velocity.sqrMagnitude <= ThresholdFoodsStop;
            })
                ;

            // Only food locks action changes through IsDontChangeAction; a decoy target sets
            // Follow without that lock.
            changeActionStream.Subscribe(x =>
            {
                targetTrans = x;
                if (_Type == Type.Foods)
                {
                    prov.IsDontChangeAction = true;
                }
                prov.SetActionStatus(ActionStatus.Follow);
            })
                ;

            // Right is cast before left, and the first success ends that frame's search.
            var dirs = new Vector3[]
            {
                Vector3.right,
                Vector3.left,
            };

            updateStream.Subscribe(_ =>
            {
                foreach (var d in dirs)
                {
                    if (checkCast(d))
                    {
                        changeActionStream.OnNext(result.collider.gameObject.transform);
                        return;
                    }
                }
            })
                ;


            var results = new Collider[4];
            var boxCollider = GetComponent<BoxCollider>();
            updateStream
                .Do(_ =>
                {
                    // The box is built from the world position plus the collider's center, uses
                    // half its size and no rotation, and keeps at most four overlaps.
                    num = Physics.OverlapBoxNonAlloc(transform.position + boxCollider.center, boxCollider.size * 0.5f, results, Quaternion.identity, mask, QueryTriggerInteraction.Collide);
                })
                .Where(_ => num > 0)
                .Where(_ =>
                {
                    // Only the first overlap whose parents carry an IAttribute decides the frame.
                    // A wrong attribute, a missing Rigidbody or a moving Rigidbody rejects it, and
                    // overlaps without an IAttribute are skipped.
                    for (i = 0; i < num; ++i)
                    {
                        attr = results[i].GetComponentInParent<IAttribute>();
                        if (attr != null)
                        {
                            if (!AttrUtil.Check(attr.Attr(), attrCheck))
                            {
                                return false;
                            }
                            rigidFood = results[i].GetComponentInParent<Rigidbody>();
                            if (rigidFood == null)
                            {
                                return false;
                            }
                            return rigidFood.velocity.sqrMagnitude <= ThresholdFoodsStop;
                        }
                    }
                    return false;
                })
                .Subscribe(_ =>
                {
                    // i still holds the index where the filter returned true, because both run in
                    // the same emission.
                    changeActionStream.OnNext(results[i].transform);
                })
                ;

            var anim = GetComponentInChildren<UnityEngine.Animator>();
            Vector3 target = Vector3.zero;
            Vector3 dir = Vector3.zero;
            Vector3 pos = Vector3.zero;
            var isMove = false;
            this.UpdateAsObservable()
                .Where(_ => prov.IsFine)
                .Where(_ => prov.GetActionStatus == ActionStatus.Follow)
                .Where(_ => targetTrans != null)
                .Subscribe(_ =>
                {
                    // Only the x part of dir is kept, so the enemy turns to face along the x axis
                    // toward the target.
                    target = targetTrans.position;
                    dir = (target - prov.Rigid.position).normalized;
                    dir.y = dir.z = 0;
                    transform.rotation = Quaternion.LookRotation(dir);

                    // The goal is moved to the follower's side of the target. With the follower at
                    // x 5, the target at 2 and an offset of 0.5, the goal is 2.5; from x 0 it
                    // would be 1.5.
                    if (prov.Rigid.position.x >= target.x)
                    {
                        target.x += _OffsetDistance;
                    }
                    else
                    {
                        target.x -= _OffsetDistance;
                    }

                    //寸止めでガクガクしないように
                    dir = (target - prov.Rigid.position).normalized;
                    dir.y = dir.z = 0;

                    // Motion stops within 0.05 of the goal but restarts only from 0.2 away, so a
                    // drift between these two values leaves it standing.
                    if (isMove)
                    {
                        if (Mathf.Abs(target.x - prov.Rigid.position.x) <= 0.05f)
                        {
                            isMove = false;
                            prov.MoveSpeed = 0;
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(target.x - prov.Rigid.position.x) >= 0.2f)
                        {
                            isMove = true;
                            prov.MoveSpeed = 1;
                        }
                        else
                        {
                            prov.MoveSpeed = 0;
                        }
                    }

                    if (isMove)
                    {
                        // The body is moved here only while the animator's base layer is in a
                        // state tagged Eat.
                        if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Eat"))
                        {
                            // The step is clamped so it never passes the goal: at x 2.52 heading
                            // left toward 2.5 with a step of 0.05, Max gives 2.5 rather than 2.47.
                            pos = prov.Rigid.position + dir * _Speed * Time.deltaTime;
                            if (dir.x >= 0)
                            {
                                pos.x = Mathf.Min(target.x, pos.x);
                            }
                            else
                            {
                                pos.x = Mathf.Max(target.x, pos.x);
                            }
                            prov.Rigid.MovePosition(pos);
                        }
                    }

                    // rigidFood is the Rigidbody found during detection. Once its squared speed
                    // exceeds 6, the target is dropped, action changes are unlocked and the status
                    // returns to Move, which lets detection run again.
                    if (rigidFood.velocity.sqrMagnitude > (ThresholdFoodsStop * 2))
                    {
                        targetTrans = null;
                        prov.IsDontChangeAction = false;
                        prov.MoveSpeed = 0;
                        prov.SetActionStatus(ActionStatus.Move);
                    }
                })
                ;
        }
    }
}
