/*
 * Runs a hanging cage that holds a bonus avatar, shakes periodically, opens when it lands and
 * reports the rope being cut. Start replaces the dummy avatar with the saved bonus skin, if one
 * matches, and plays that skin's release animation when _ReleaseStream fires. A collision from
 * above, handled once through isBreak, opens the cage and fires _ReleaseStream. An update timer
 * starts a four-step shake every _Interval. The first rope-cut notification stops the shaking,
 * sets the reward flag and sends a bonus-break analytics event once per stage.
 */
namespace LansaNo.App.Game.Gimmick
{
    using System;
    using System.Linq;
    using UnityEngine;
    using LansaNo.App.Game.Actor;
    using LansaNo.App.Game.Rope;
    using LansaNo.App.Manager;
    using LansaNo.Data;
    using LansaNo.Utility;
    using UniRx;
    using UniRx.Triggers;
    using Animator = UnityEngine.Animator;
    using Collider = UnityEngine.Collider;

    public class Cage : MonoBehaviour, ICutRope, IRopeConnect
    {
        [SerializeField]
        private DataAvatar _DataAvatar = null;
        [SerializeField]
        private Transform _DummyAvatar = null;
        [SerializeField]
        private float _Interval = 5f;
        [SerializeField]
        private float _ShakeInterval = 0.3f;
        [SerializeField]
        private Vector3 _ShakePower = Vector3.zero;

        /// <summary>ロープを切った時のストリーム</summary>
        private Subject<Unit> _CutRopeStream = new Subject<Unit>();
        /// <summary>開けられた時</summary>
        private Subject<Unit> _ReleaseStream = new Subject<Unit>();

        private void Start()
        {
            var anim = GetComponent<Animator>();
            var param = new Parameter<trigger>(anim, "Action", trigger.Ready);
            var collider = GetComponentInChildren<Collider>().gameObject;
            var rigid = GetComponent<Rigidbody>();
            var isBreak = false;
            var save = SaveManager.Instance;
            // Skins are matched by No against the saved bonus avatar number. With no match, the
            // dummy stays and no release animation is set up.
            var skin = this._DataAvatar.Skins.FirstOrDefault(x => x.No == save.Game.AvatarSkin.BonusAvatarNo);
            if (skin != null)
            {
                var go = Instantiate(skin.Prefab);
                // The skin copies the dummy's parent and local transform, then the dummy is
                // removed at once so only the skin remains.
                go.transform.SetParent(this._DummyAvatar.parent);
                go.transform.localPosition = this._DummyAvatar.localPosition;
                go.transform.localRotation = this._DummyAvatar.localRotation;
                go.transform.localScale = this._DummyAvatar.localScale;
                // Colliders on the skin are turned off so it does not collide with the cage.
                go.GetComponentsInChildren<Collider>().ToList().ForEach(x => x.enabled = false);
                go.GetComponentInChildren<Animator>().SetTrigger("Cage");
                go.GetComponentInChildren<Animator>().keepAnimatorControllerStateOnDisable = true;
                DestroyImmediate(this._DummyAvatar.gameObject);
                
                _ReleaseStream
                    .Take(1)
                    .Subscribe(_ =>
                    {
                        // After a 1 s delay, the skin shrinks to 0.2 scale and rises 0.35 over 0.3
                        // s, then is deactivated.
                        go.GetComponentInChildren<Animator>().SetTrigger("Action");
                        LeanTween
                            .scale(go, Vector3.one * 0.2f, 0.3f)
                            .setDelay(1f)
                            .setEaseInQuart()
                            .setOnComplete(() =>
                            {
                                go.SetActive(false);
                            })
                            ;
                        
                        LeanTween
                            .moveY(go, go.transform.position.y + 0.35f, 0.3f)
                            .setDelay(1f)
                            .setEaseInQuart()
                            ;
                    });
            }
            
            this
                .OnCollisionEnterAsObservable()
                .Where(_ => isBreak == false)
                .Where(x=> x.contacts.Any(y => Vector3.Dot(y.normal, Vector3.up) > 0.5f))
                .Subscribe(x =>
                {
                    // isBreak blocks later collisions, so the cage opens and releases only once.
                    isBreak = true;
                    param.Set(trigger.Ready);
                    collider.SetActive(false);
                    rigid.collisionDetectionMode = CollisionDetectionMode.Discrete;
                    rigid.isKinematic = true;
                    this._ReleaseStream?.OnNext(Unit.Default);
                });
            
            // Starting at half the interval makes the first shake come sooner, e.g. _Interval 5
            // shakes first at 2.5 s and then every 5 s.
            float timer = this._Interval * 0.5f;
            IDisposable shakeStream = null;
            var updateStream = this
                .UpdateAsObservable()
                .Do(_ =>
                {
                    timer += Time.deltaTime;
                })
                .Where(_ => timer >= this._Interval)
                .Subscribe(_ =>
                {
                    // Subtracting keeps the overshoot, so frame timing does not drift the shake
                    // period.
                    timer -= this._Interval;
                    var power = this._ShakePower;
                    // Four velocity kicks at 1x to 4x _ShakeInterval, e.g. 0.3, 0.6, 0.9 and 1.2
                    // s, alternating +power, -power, +power, -power. shakeStream keeps only the
                    // latest burst.
                    shakeStream = Observable
                        .ReturnUnit()
                        .Delay(TimeSpan.FromSeconds(_ShakeInterval * 1))
                        .Merge(
                            Observable
                                .ReturnUnit()
                                .Delay(TimeSpan.FromSeconds(_ShakeInterval * 2))
                        ).Merge(
                            Observable
                                .ReturnUnit()
                                .Delay(TimeSpan.FromSeconds(_ShakeInterval * 3))
                        ).Merge(
                            Observable
                                .ReturnUnit()
                                .Delay(TimeSpan.FromSeconds(_ShakeInterval * 4))
                        )
                        .Subscribe(__ =>
                        {
                            rigid.velocity = power;
                            power *= -1;
                        })
                        .AddTo(this);
                })
                .AddTo(this);

            this._CutRopeStream
                .Take(1)
                .Subscribe(_ =>
                {
                    UIManager.Instance.IsReward = true;
                    // Disposing both streams stops new shakes and cancels the kicks of the burst
                    // in progress.
                    updateStream?.Dispose();
                    shakeStream?.Dispose();
                    
                    var manager = Core.Singleton<GameController>.Instance;
                    var stage = save.GetStageData(manager.Mode, manager.StageNo);
                    // The per-stage save flag makes the analytics event go out only once per
                    // stage, across plays. The flag is saved at once.
                    if (stage.Analytics.IsGABonusBreak == false)
                    {
                        GAUtility.SendBonusBreak(manager.StageDisplayNo-1, save.Game.AvatarSkin.BonusAvatarNo);
                        stage.Analytics.IsGABonusBreak = true;
                        save.Save();
                    }
                    

                });
        }
        
        /// <summary>ロープを切った</summary>
        void ICutRope.Notification()
        {
            // Only the first notification is acted on, because the subscriber takes one value.
            this._CutRopeStream.OnNext(Unit.Default);
        }

        /// <summary>開けることができたストリーム</summary>
        public IObservable<Unit> OnReleaseObservable()
        {
            return this._ReleaseStream as IObservable<Unit>;
        }

        /// <summary>
        /// Given to the rope system through IRopeConnect: 1 s here, 0.2 s below.
        /// </summary>
        float IRopeConnect.GetDissapearDelaySec()
        {
            return 1f;
        }
        
        float IRopeConnect.GetDissapearSec()
        {
            return 0.2f;
        }
    }
}
