/*
 * Puts the actor in a captured pose and plays an idle loop while it stays in that state. It
 * freezes rotation, sets a fixed facing and sets the status to Caught; while Caught, it toggles
 * the Animator int "Caught" between 0 and 1 on a timer.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;

namespace LansaNo.App.Game.Actor
{
    public class SkinController : MonoBehaviour
    {
        private void Start()
        {
            var prov = GetComponent<Provider>();
            
            //　変化時もキャプチャ
            prov.Rigid.freezeRotation = true;
            transform.rotation = Quaternion.Euler(17, 180, 0);
            prov.SetStatus(Status.Caught);

            // The parameter wrapper is rebuilt after each skin change so it targets the new
            // model's Animator.
            var anim = new Parameter<int>(prov.Anim, "Caught", 0);
            prov.OnChangedSkinObservable().Subscribe(_ =>
            {
                anim = new Parameter<int>(prov.Anim, "Caught", 0);
            });

            // The first toggle comes 1.5 seconds after start and each later one after a random 2
            // to 3 seconds. The timer only counts down while Caught.
            float caughtTimer = 1.5f;

            this.UpdateAsObservable()
                .Where(_ => prov.IsCaught)
                .Do(_ => caughtTimer -= Time.deltaTime)
                .Where(_ => caughtTimer <= 0)
                .Subscribe(_ =>
                {
                    // Only 0 and 1 are handled. Any other value leaves the timer at or below zero,
                    // so this check repeats each frame without changing anything.
                    switch (anim.Value)
                    {
                        case 0:
                            anim.Set(1);
                            caughtTimer = UnityEngine.Random.Range(2f, 3f);
                            break;
                        case 1:
                            anim.Set(0);
                            caughtTimer = UnityEngine.Random.Range(2f, 3f);
                            break;
                    }
                });
			}
    }
}
