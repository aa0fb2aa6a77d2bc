/*
 * Applies a periodic torque about Z until the chain is cut. After each pull, it waits _IntervalSec
 * before the next one. A pull then ramps along _PowerCurve, scaled by _MaxPower, for _PowerSec
 * seconds. The first pull begins once Time.time reaches _IntervalSec.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using LansaNo.Ext;

namespace LansaNo.App.Game.Rope
{
    // 定期的に引っ張る
    public class Puller : MonoBehaviour, IRopeChain
    {
        [SerializeField]
        private float _MaxPower = 90f;

        [SerializeField]
        private float _IntervalSec = 1f;

        [SerializeField]
        private float _PowerSec = 2f;

        [SerializeField]
        private AnimationCurve _PowerCurve;
        
        private void Start()
        {
            var rigid = GetComponent<Rigidbody>();

            var intervalTime = 0f;
            var power = 0f;
            var timer = 0f;

            this.FixedUpdateAsObservable()
                .Where(_ => enabled)
                .Where(_ => Time.time - intervalTime >= _IntervalSec)
                .Subscribe(_ =>
                {
                    // The timer runs from 0 to 2 over _PowerSec seconds, so the curve is sampled
                    // on [0,2]; with _PowerSec = 4, it gains half the step time per fixed step.
                    timer += Time.deltaTime * (2f / _PowerSec);
                    power = _PowerCurve.Evaluate(timer) * _MaxPower;
                    rigid.AddTorque(0, 0, power, ForceMode.Force);
                    if(timer >= 2)
                    {
                        timer = 0;
                        power = 0;
                        intervalTime = Time.time;
                    }
                });
        }

        void IRopeChain.Cut()
        {
            enabled = false;
        }
    }
}
