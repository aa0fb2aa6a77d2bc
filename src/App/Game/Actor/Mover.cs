/*
 * Drives an actor toward queued target positions while its action status is Move. Actions arrive
 * through IAction.SetAction into a queue. Each frame with no active action, one is dequeued,
 * checked and its OnStart invoked. Once it reports started, steering turns the actor and
 * accelerates or brakes until it reaches the target and OnFinished fires. Speed lives on the
 * Provider. Leaving Move keeps the current action, but it is dropped once the actor is airborne
 * off the ground; entering Warp clears the queue.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LansaNo.Core;
using LansaNo.App.Manager;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.App.Game.Actor
{
    public class Mover : MonoBehaviour, IAction
    {
        /// <summary>
        /// Items are stored as ActionData and consumed in arrival order.
        /// </summary>
        void IAction.SetAction(ActionBase item)
        {
            _ActionQueue.Enqueue(item as ActionData);
        }

        private ActionData GetAction()
        {
            return _ActionQueue.Dequeue();
        }

        private void ClearAction()
        {
            _ActionQueue.Clear();
        }

        private bool IsExistAction()
        {
            return _ActionQueue.Count > 0;
        }

        [SerializeField]
        private float _Acceleration = 5.0f;

        [SerializeField]
        private float _SpeedMax = 2.0f;

        [SerializeField]
        private float _RotateSpeed = 2.0f;

        private Queue<ActionData> _ActionQueue = new Queue<ActionData>();

        private void Start()
        {
            var prov = GetComponent<Provider>();
            var game = GameController.Instance;
            // isMove and currentAction are shared by every per-frame subscription below;
            // currentAction is null whenever no action is in progress.
            bool isMove = false;
            ActionData currentAction = null;

            prov.OnActionStatusObservable
                .Subscribe(x => isMove = x == ActionStatus.Move);

            this.UpdateAsObservable()
                .Where(_ => prov.IsPlayable)
                .Where(_ => isMove)
                .Where(_ => currentAction == null)
                .Where(_ => IsExistAction())
                .Subscribe(_ => {
                    currentAction = GetAction();
                    // A MoveRange action whose area the actor isn't touching is discarded before
                    // OnStart, and the next queued action is tried on a later frame.
                    if (!IsValidMoveRange(prov, currentAction))
                    {
                        currentAction = null;
                        return;
                    }
                    currentAction.OnStart?.Invoke();
                });
            
            // With nothing queued or active, the actor coasts to a stop: at the default
            // acceleration of 5, a speed of 2 reaches 0 in 0.4 seconds.
            this.UpdateAsObservable()
            .Where(_ => prov.IsPlayable)
            .Where(_ => isMove)
            .Where(_ => currentAction == null)
            .Where(_ => !IsExistAction())
            .Where(_ => prov.MoveSpeed > 0.0f)
            .Subscribe(_ =>
            {
                prov.MoveSpeed = Mathf.Max(prov.MoveSpeed - Time.deltaTime * _Acceleration, 0.0f);
            });

            var dataStream = this.UpdateAsObservable()
                .Where(_ => prov.IsPlayable)
                .Where(_ => isMove)
                .Where(_ => currentAction != null)
                .Where(_ => currentAction.IsStarted);

            // アクション前の移動
            dataStream
                .Where(_ => !prov.IsStopMove)
                .Subscribe(_ =>
                {
                    var toPos = (currentAction.TargetPos - transform.position).normalized;
                    // Turns the facing by at most deltaTime * _RotateSpeed * π radians per frame;
                    // with _RotateSpeed at 2 that is up to 2π radians a second.
                    var fromPos = Vector3.RotateTowards(transform.forward, toPos, Time.deltaTime * _RotateSpeed * Mathf.PI, 0.0f);
                    // Height is dropped so the actor only yaws and the alignment test ignores any
                    // vertical offset to the target.
                    fromPos.y = toPos.y = 0.0f;
                    toPos.Normalize();
                    fromPos.Normalize();

                    transform.rotation = Quaternion.LookRotation(fromPos);
                    // Accelerates only when the heading is within about 25.8 degrees of the target
                    // direction (cosine 0.9). Otherwise it brakes while turning, so sharp turns
                    // happen almost in place.
                    if (Vector3.Dot(toPos, fromPos) >= 0.9f)
                    {
                        prov.MoveSpeed = Mathf.Min(prov.MoveSpeed + Time.deltaTime * _Acceleration, _SpeedMax);
                    }
                    else
                    {
                        prov.MoveSpeed = Mathf.Max(prov.MoveSpeed - Time.deltaTime * _Acceleration, 0.0f);
                    }
                    transform.position += fromPos * prov.MoveSpeed * Time.deltaTime;
                    // Arrival means within about 0.14 units (squared distance under 0.02, height
                    // included). The action is finished and released so the next one can be
                    // dequeued.
                    if ((transform.position - currentAction.TargetPos).sqrMagnitude < 0.02f)
                    {
                        currentAction?.OnFinished();
                        currentAction = null;
                        return;
                    }
                    // A MoveRange action is abandoned without OnFinished once the actor leaves its
                    // trigger area or the collider is disabled.
                    if (!IsValidMoveRange(prov, currentAction))
                    {
                        currentAction = null;
                    }
                });

            // アクションの強制停止
            dataStream
                .Where(_ => prov.IsStopMove)
                .Subscribe(_ =>
                {
                    // IsStopMove holds speed at zero while keeping the action active, so movement
                    // restarts from rest when the flag clears.
                    prov.MoveSpeed = 0.0f;
                });

            // The ground probe is a ray 0.5 units straight down from the body that ignores
            // triggers. The interrupted action is dropped only when this ray hits nothing.
            var groundMask = Layer.Mask("Default");
            // アクションを行っている間のジャンプキャンセル時
            this.UpdateAsObservable()
                .Where(_ => prov.IsPlayable)
                .Where(_ => !isMove)
                .Where(_ => currentAction != null)
                .Where(_ => currentAction.IsStarted)
                .Where(_ => prov.GetActionStatus == ActionStatus.Air)
                .Where(_ => !Physics.Raycast(prov.Rigid.position, Vector3.down, 0.5f, groundMask, QueryTriggerInteraction.Ignore))
                .Subscribe(_ =>
                {
                    // Once dropped, the action isn't resumed on landing; the next queued one is
                    // taken instead.
                    currentAction = null;
                });
            
            // 綱渡り中
            prov.OnActionStatusObservable.Where(x => x == ActionStatus.Warp)
                .Subscribe(_ => ClearAction());
        }

        /// <summary>
        /// Non-MoveRange actions always pass. A MoveRange action is valid only while its collider
        /// is enabled and appears in Provider.ContactTriggerColliders.
        /// </summary>
        private bool IsValidMoveRange(Provider prov, ActionData data)
        {
            if (data.ActionType != ActionType.MoveRange)
            {
                return true;
            }

            if (data.Collider.enabled == false) 
            {
                return false;
            }

            if (prov.ContactTriggerColliders.Any(x => x == data.Collider) == false)
            {
                return false;
            }
            return true;
        }
    }
}
