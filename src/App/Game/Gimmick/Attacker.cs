/*
 * Deals hits through trigger contacts, notifying the target's IHit and reporting each hit on a
 * stream. Start chooses the object whose trigger enters are watched, then builds a pipeline that
 * finds an IHit on the other collider or its parents and drops contacts with its own owner. For
 * each hit that passes, it works out _IsKilled around the hit, calls the overridable OnHit, passes
 * _Param to the target and pushes the collider to _HitStream.
 */
namespace LansaNo.App.Game.Gimmick
{
    using System;
    using UnityEngine;
    using LansaNo.App.Game.Actor;
    using LansaNo.App.Game.Collision;
    using UniRx;
    using UniRx.Triggers;
    using Collider = UnityEngine.Collider;


    public class Attacker : MonoBehaviour
    {
        #region Members
        /// <summary> 当たり判定 </summary>
        [SerializeField]
        protected Collider _Collider = null;
        #endregion

        #region Properties

        /// <summary> 攻撃した対象を殺せたか </summary>
        protected bool _IsKilled { get; private set; } = false;

        /// <summary>
        /// Receives each accepted collider only after the target's own OnHit has run, so
        /// subscribers see the final _IsKilled.
        /// </summary>
        protected Subject<Collider> _HitStream = new Subject<Collider>();

        /// <summary>バトル上でのアバター</summary>
        public Actor.Identifier OwnerId { get; set; } = Actor.Identifier.Invalid;

        /// <summary>パラメータ</summary>
        protected HitParam _Param;

        #endregion

        #region Methods

        /// <summary>初期化</summary>
        protected virtual void Start()
        {
            // The Rigidbody and Collider fallbacks look on this object, so every fallback resolves
            // to this gameObject unless _Collider is assigned.
            GameObject coll = null;
            
            if (_Collider != null)
            {
                coll = _Collider.gameObject;
            }

            if (coll == null && GetComponent<Rigidbody>() != null) 
            {
                coll = GetComponent<Rigidbody>().gameObject;
            }
            
            if (coll == null && GetComponent<Collider>() != null) 
            {
                coll = GetComponent<Collider>().gameObject;
            }

            if (coll == null)
            {
                coll = this.gameObject;
            }

            IHit hit = null;
            Provider hitProv = null;

            // Writes the target's Provider into hitProv for the subscriber below. A contact is
            // rejected only when OwnerId is set and the Provider carries that same identifier.
            Func<Collider,bool> check = other =>
            {
                hitProv = other.GetComponentInParent<Provider>();
                
                if (OwnerId == Actor.Identifier.Invalid)
                {
                    return true;
                }

                if (hitProv == null)
                {
                    return true;
                }
                return hitProv.Identifier != OwnerId;
            };

            // Every hit passes _Param with DamageTrans set to this attacker's transform.
            _Param.DamageTrans = this.transform;

            if (coll != null)
            {
                coll.OnTriggerEnterAsObservable()
                    .Do(x =>
                    {
                        // hit is shared with the filter and subscriber below, so it is reassigned
                        // on every contact before being checked.
                        hit = x.GetComponent<IHit>() ?? x.GetComponentInParent<IHit>();
                    })
                    .Where(_ => hit != null)
                    // 所有者が異なるかをチェック
                    .Where(x => check(x))
                    
                    .Subscribe(x =>
                    {
                        // 対象を殺すかどうか初期化
                        _IsKilled = false;
                        
                        // プレイヤーじゃないときはtrue
                        if (hitProv == null || hitProv != null && hitProv.IsAlive)
                        {
                            // Before the hit, true when the target has no Provider or is still
                            // alive; an already dead target stays false. Subclass OnHit sees this
                            // value.
                            _IsKilled = true;
                        }
                        
                        // 攻撃した
                        this.OnHit(x);

                        // 回避判定
                        hit.OnHit(_Param);
                        
                        // 回避できていれば
                        if (hitProv != null && hitProv.IsAlive)
                        {
                            // A target alive after the hit was not killed. Alive before and dead
                            // after ends true; no Provider ends true.
                            _IsKilled = false;
                        }
                        
                        // 通知
                        _HitStream.OnNext(x);
                    });
            }
        }

        /// <summary>ヒットストリーム</summary>
        public IObservable<Collider> OnHitObservable()
        {
            // Exposes the subject as read-only so callers can subscribe but not push hits.
            return _HitStream as IObservable<Collider>;
        }
        
        /// <summary>ヒット時の処理</summary>
        protected virtual void OnHit(Collider collider)
        {
        }

        #endregion
    }
}
