/*
 * Handles the impact of a projectile and its removal afterwards. Start builds the hit data, then
 * wires three things together. Every collision is pushed into the inherited _HitStream. The first
 * hit freezes physics, hides the mesh and picks an exit effect. A per-frame watcher destroys the
 * object once that effect sets the shared isDestroy flag.
 */
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using LansaNo.App.Game.Collision;

namespace LansaNo.App.Game.Shell
{
    /// <summary>
    /// 弾の基底クラス (演出やダメージ用の当たり判定等)
    /// </summary>
    public class ShellBase : App.Game.Gimmick.Attacker
    {
        /// <summary>
        /// 退場アニメーション名
        /// </summary>
        [SerializeField]
        string _AnimExitStateName;

        /// <summary>
        /// 初期化パラメータを設定
        /// </summary>
        /// <value>The parameter.</value>
        public object Param { get; set; }

        /// <summary>
        /// ダメージの種類
        /// </summary>
        /// <value>The type of the damage.</value>
        protected virtual DamageType DamageType
        {
            get { return DamageType.Death; }
        }

        /// <summary>
        /// ヒットしたら破壊する
        /// </summary>
        /// <value><c>true</c> if is collide on destroy; otherwise, <c>false</c>.</value>
        protected virtual bool IsHitDestroy { get { return true; } }

        /// <summary>
        /// ヒットしたらレンダラーを非表示にする
        /// </summary>
        /// <value><c>true</c> if is hit disable renderer; otherwise, <c>false</c>.</value>
        protected virtual bool IsHitDisableRenderer { get { return true; } }

        protected override void Start()
        {
            _Param = new HitParam
            {
                Type = DamageType,
                Attr = GetComponent<IAttribute>()?.Attr() ?? 0
            };

            base.Start();

            // This local is captured by all the closures below, so it is the only link between the
            // exit effects and the destroy watcher.
            var isDestroy = false;

            // Destruction happens on the first frame after the flag is set, and only when
            // IsHitDestroy is true; otherwise the object stays.
            this.UpdateAsObservable()
                .Where(_ => isDestroy)
                .Where(_ => IsHitDestroy)
                .Take(1)
                .Subscribe(_ => Destroy(gameObject));

            // Take(1) limits this cleanup to the first hit; later hits are ignored here.
            _HitStream.Take(1)
                .Subscribe(_ =>
                {
                    var rigid = GetComponentInChildren<Rigidbody>();
                    if (rigid != null)
                    {
                        // Discrete is set before making the body kinematic, because kinematic
                        // bodies do not support the continuous detection modes.
                        rigid.collisionDetectionMode = CollisionDetectionMode.Discrete;
                        rigid.isKinematic = true;
                        // Colliders are disabled only when a Rigidbody was found.
                        GetComponentsInChildren<Collider>().ToList()
                            .ForEach(x => { x.enabled = false; });
                    }

                    var renderer = GetComponentInChildren<MeshRenderer>();
                    if (renderer != null && IsHitDisableRenderer)
                    {
                        renderer.enabled = false;
                    }

                    var anim = GetComponentInChildren<Animator>();
                    var hash = Animator.StringToHash("Action");
                    if (anim != null)
                    {
                        anim.keepAnimatorControllerStateOnDisable = true;

                        // 対象のStateを持ってない場合は何もしない
                        if (!anim.parameters.Any(x => x.nameHash == hash))
                        {
                            anim = null;
                        }
                    }

                    // The exit effect is chosen in this order: an Animator with an "Action"
                    // parameter, then a TrailRenderer, then immediate removal.
                    var trail = GetComponentInChildren<TrailRenderer>();
                    if (anim != null)
                    {
                        anim.SetTrigger(hash);
                        // The flag is set once layer 0 is in the _AnimExitStateName state and its
                        // normalizedTime has reached 1, meaning it has played through once.
                        this.UpdateAsObservable()
                            .Where(__ => anim.GetCurrentAnimatorStateInfo(0)
                                .IsName(_AnimExitStateName))
                            .Where(__ => anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                            .Take(1)
                            .Subscribe(__ => { isDestroy = true; });
                    }
                    else if (trail != null)
                    {
                        // Removal waits for the trail to fade out. For example, trail.time 0.5
                        // means destruction on the first frame after 0.5 seconds. AddTo(this)
                        // disposes the timer if the component goes away first.
                        Observable.ReturnUnit()
                            .Delay(System.TimeSpan.FromSeconds(trail.time))
                            .Subscribe(__ => { isDestroy = true; })
                            .AddTo(this);
                    }
                    else
                    {
                        isDestroy = true;
                    }
                });

            // Every collision is forwarded to _HitStream.
            this.OnCollisionEnterAsObservable()
                .Subscribe(x => { _HitStream.OnNext(x.collider); });
        }
    }
}
