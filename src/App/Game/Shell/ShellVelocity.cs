/*
 * Moves the shell at a constant _Speed along its forward axis, resetting the velocity every fixed
 * step. The overrides expose the inspector flags for hit destruction and renderer hiding. With a
 * positive _Life, the shell pushes null into _HitStream when its lifetime ends, so expiry goes
 * through the same path as a hit.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.App.Game.Shell
{
    public class ShellVelocity : ShellBase
    {
        [SerializeField]
        private float _Speed = 5f;

        [SerializeField]
        private float _Life = 1f;

        [SerializeField]
        private bool _IsHitDestroy = true;

        [SerializeField]
        private bool _IsHitDisableRenderer = true;

        protected override bool IsHitDestroy{
            get{ return _IsHitDestroy; }
        }

        protected override bool IsHitDisableRenderer{
            get{ return _IsHitDisableRenderer; }
        }

        protected override void Start()
        {
            base.Start();

            var rigid = GetComponent<Rigidbody>();
            rigid.velocity = transform.forward * _Speed;

            this.FixedUpdateAsObservable()
                .Subscribe(_ =>
                {
                    rigid.velocity = transform.forward * _Speed;
                });

            if(_Life > 0)
            {
                // Any hit arriving first disposes this timer, so an expired shell is not reported
                // a second time.
                var disposable = Observable.ReturnUnit()
                    .Delay(TimeSpan.FromSeconds(_Life))
                    .Subscribe(_ => _HitStream?.OnNext(null))
                    .AddTo(this);

                // ヒットしたら寿命タイマーを破棄
                _HitStream.Take(1)
                    .Subscribe(_ => disposable.Dispose());
            }
        }
    }
}
