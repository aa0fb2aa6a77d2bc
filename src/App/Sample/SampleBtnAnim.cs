/*
 * Hides every child Button at start, then on each Play status from the game controller waits 0.3
 * seconds and slides the buttons in from the right one after another. Each button is placed at an
 * anchored x equal to this object's width, tweened to -30 over 0.3 seconds, then settled at 0 over
 * 0.1 seconds.
 */
using UnityEngine;
using UniRx;
using LansaNo.App.Manager;
using UnityEngine.UI;
using System;
using System.Linq;
using LansaNo.Core;
using LansaNo.Ext;

namespace LansaNo.App.Sample
{

    public class SampleBtnAnim : MonoBehaviour
    {
        void Start()
        {
            var btns = GetComponentsInChildren<Button> ();
            btns.ToList ().ForEach (d => d.gameObject.SetActive (false));

            Singleton<GameController>.Instance.OnStatusObservable ()
                .Where (s=>s == GameStatus.Play)
                .Subscribe (s =>  {
                    Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(0.3f))
                        .Subscribe(_=>  {
                            float w = this.gameObject.GetRectTransform().rect.width;
                            float sec = 0;
                            btns.ToList ().ForEach (d => {
                                d.gameObject.SetActive (true);
                                
                                var rect = d.gameObject.GetRectTransform();
                                rect.SetAnchoredPositionX(w);
                                LeanTween.moveX(rect, -30, 0.3f).setDelay(sec)
                                    .setOnComplete(()=> LeanTween.moveX(rect, 0, 0.1f));

                                // Staggers the starts, and restarts at 0 on each Play: the first
                                // button moves at once, the second after 0.1 s, the third after
                                // 0.2 s.
                                sec += 0.1f;
                            });
                        });
                });
        }
    }
}
