/*
 * Drives an enemy from the ActionData passed in through IAction.SetAction. A Move action patrols
 * between Point1 and Point2, pausing at each end, and a MoveTarget action walks to Point1. All
 * behaviour is a set of Update subscriptions created in Start that share local state: tPos is the
 * current goal, nPos a goal queued after an obstacle, timer and isIdle control the pause, and
 * isMove mirrors the provider's Move status. Movement writes the provider's MoveSpeed and moves
 * the transform directly. Leaving the action's collider, or being attacked, resets this state.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using LansaNo.App.Game.Actor;
using LansaNo.App.Manager;
using LansaNo.Core;

namespace LansaNo.App.Game.Enemy
{
    /// <summary>
    /// 移動処理
    /// </summary>
    public class Mover : MonoBehaviour, IAction
    {
        [SerializeField]
        private float _Acceleration = 5.0f;
        [SerializeField]
        private float _SpeedMax = 2.0f;
        [SerializeField]
        private float _RotateSpeed = 2.0f;
        [SerializeField]
        private float _CheckDistance = 0.25f;

        /// <summary>待機時間</summary>
        [SerializeField] private float _IdleSec = 0.0f;

        private ActionData _ActionData = null;
        
        private void Start()
        {
            Provider prov = GetComponent<Provider>();
            GameController gameController = Singleton<GameController>.Instance;

            bool isMove  = false;
            bool isIdle  = false;
            float timer  = 0.0f;
            Vector3? tPos = null;
            Vector3? nPos = null;
            
            {
                // Every movement and idle subscription below is gated on isMove, which is true
                // only while the provider status is Move.
                prov.OnActionStatusObservable.Subscribe(x => isMove = x == ActionStatus.Move);
                
                // アクションが無い場合はターゲットを解除
                this.UpdateAsObservable()
                    .Where(_ => _ActionData == null)
                    .Subscribe(_ =>
                    {
                        tPos = null;
                    });
                
                // 終了
                this.OnTriggerExitAsObservable()
                    .Where(_ => _ActionData != null)
                    .Where(x => _ActionData.Collider == x)
                    .Subscribe(_ =>
                    {
                        _ActionData   = null;
                        prov.MoveSpeed = 0.0f;
                    });
                
                // 移動処理
                #region move
                {
                    int obstacle = Layer.Exclusive("Enemy")
                                 & Layer.Exclusive("IgnoreHuman")
                                 & Layer.Exclusive("Rope");
                    bool isObstacle = false;
                    
                    // Turns toward the target at up to _RotateSpeed times pi radians per second.
                    // It accelerates by _Acceleration per second up to _SpeedMax while facing
                    // within about 25 degrees of the target (dot >= 0.9), and otherwise brakes
                    // toward 0. It returns true within about 0.14 units horizontally (squared
                    // distance < 0.02), or when the obstacle ray hits; isObstacle tells which.
                    bool _Move(Vector3 targetPos)
                    {
                        isObstacle = false;
                        
                        // ターゲットまでの角度を求める
                        Vector3 tDir = (targetPos - transform.position).normalized;
                        Vector3 dir = Vector3.RotateTowards(
                            transform.forward,
                            tDir,
                            Time.deltaTime * this._RotateSpeed * Mathf.PI,
                            0.0f);
                        // Zeroing y after the rotation keeps LookRotation and the alignment test
                        // horizontal.
                        tDir.y = dir.y = 0;
                        
                        tDir.Normalize();
                        dir.Normalize();
                        transform.rotation = Quaternion.LookRotation(dir);
                        if (Vector3.Dot(tDir, dir) >= 0.9f)
                        {
                            // With an acceleration of 5, speed grows 5 per second and reaches the
                            // 2.0 cap after 0.4 seconds.
                            prov.MoveSpeed = Mathf.Min(prov.MoveSpeed + Time.deltaTime * _Acceleration, _SpeedMax);
                        }
                        else
                        {
                            prov.MoveSpeed = Mathf.Max(prov.MoveSpeed - Time.deltaTime * _Acceleration, 0.0f);
                        }
                        transform.position += dir * prov.MoveSpeed * Time.deltaTime;

                        // 障害物チェック
                        isObstacle = Physics.Raycast(transform.position + Vector3.up * 0.2f, tDir, _CheckDistance, obstacle, QueryTriggerInteraction.Ignore);

                        Vector3 distance = transform.position - targetPos;
                        distance.y = 0.0f;
                        return distance.sqrMagnitude < 0.02f || isObstacle;
                    }

                    // 移動処理
                    this.UpdateAsObservable()
                        .Where(_ => prov.IsFine)
                        .Where(_ => isMove)
                        .Where(_ => _ActionData is { ActionType: ActionType.Move })
                        .Where(_ => timer <= 0.0f)
                        .Subscribe(_ =>
                        {
                            // ターゲットが決まっていない場合
                            if (!tPos.HasValue)
                            {
                                // 次行く場所の設定
                                if (nPos.HasValue)
                                {
                                    // 次の場所
                                    tPos = nPos;
                                    // A queued goal is used for one leg only.
                                    nPos = null;
                                }
                                else
                                {
                                    Vector3 p = transform.position;
                                    // Chooses the farther end. From x 1, with Point1 at x 0 and
                                    // Point2 at x 4, the distances are 1 and 3, so the goal is
                                    // Point2; a tie goes to Point1.
                                    tPos = Vector3.Distance(p, _ActionData.Point1) >= Vector3.Distance(p, _ActionData.Point2)
                                        ? _ActionData.Point1 : _ActionData.Point2;
                                }
                                
                                // IDLE待機初めの処理
                                timer = -1.0f;
                            }
                            
                            // 移動後処理
                            if (_Move(tPos.Value) || prov.GetActionStatus == ActionStatus.Air)
                            {
                                // Being airborne also ends the leg. After an obstacle, the
                                // opposite end is queued, so the next leg turns back instead of
                                // retrying the blocked end.
                                if (isObstacle)
                                {
                                    //次行く場所の設定
                                    nPos = tPos == _ActionData.Point1 ? _ActionData.Point2 : _ActionData.Point1;
                                }
                                tPos = null;
                            
                                isIdle = true;
                                // Choosing a goal sets timer to -1, which keeps the idle handler
                                // off while walking even though isIdle stays true. Arriving here
                                // restarts the pause, and the timer <= 0 gate holds movement until
                                // the pause counts down.
                                timer  = _IdleSec;
                            }
                        });

                    // ターゲットへの移動
                    this.UpdateAsObservable()
                        .Where(_ => prov.IsFine)
                        .Where(_ => isMove)
                        .Where(_ => _ActionData is { ActionType: ActionType.MoveTarget })
                        .Subscribe(_ =>
                        {
                            // Walking clears isIdle every frame, so the idle turn happens only
                            // after arrival; timer is not checked on this path.
                            isIdle = false;
                            if (_Move(_ActionData.Point1))
                            {
                                tPos = null;

                                isIdle = true;
                                timer  = _IdleSec;
                            }
                        });
                }
                #endregion

                // 攻撃を受けたときの処理
                this.UpdateAsObservable()
                    .Where(_ => prov.IsFine)
                    .Where(_ => prov.IsAttack)
                    .Subscribe(_ =>
                    {
                        // An attack stops the enemy and clears both goals and the pause, so the
                        // patrol resumes immediately with a fresh choice of end.
                        prov.MoveSpeed = 0.0f;

                        tPos = nPos = null;
                        
                        isIdle = false;
                        timer = 0.0f;
                    });

                {
                    // IDLE中の処理
                    this.UpdateAsObservable()
                        .Where(_ => prov.IsFine)
                        .Where(_ => isMove)
                        .Where(_ => isIdle)
                        .Where(_ => tPos == null || timer >= 0.0f)
                        .Subscribe(_ =>
                        {
                            // This handler runs while no goal is set or the countdown is
                            // non-negative. It holds speed at 0 and turns toward Vector3.back at
                            // the normal rotation rate.
                            prov.MoveSpeed = 0.0f;

                            // 手前方向に向くように回転
                            Vector3 dir = Vector3.RotateTowards(
                                transform.forward,
                                Vector3.back,
                                Time.deltaTime * this._RotateSpeed * Mathf.PI,
                                0);
                            dir.Normalize();
                            transform.rotation = Quaternion.LookRotation(dir);

                            // タイマー計算
                            timer = Mathf.Max(timer - Time.deltaTime, 0.0f);
                        });
                }
            }
        }
        
        void IAction.SetAction(ActionBase data)
        {
            // An argument that is not ActionData, or null, clears the action, which every handler
            // treats as having no action.
            _ActionData = data as ActionData;
        }
    }
}
