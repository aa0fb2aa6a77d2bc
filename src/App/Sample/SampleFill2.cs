/*
 * A UIBase screen that slides in from the right and out to the right over 0.1 s, with its
 * background disabled. Start wires two throttled buttons, found by name under _UI, to a native
 * alert and a store review page. Each button is wired only if both the object and its Button are
 * found. Every time the screen opens it writes the display density and native resolution into two
 * text objects. The alert reports the pressed choice back through CallbackAlert.
 */
using UnityEngine;
using LansaNo.Core.UI;
using LansaNo.Core;
using LansaNo.Ext;
using UnityEngine.UI;
using System;
using UniRx;
using LansaNo.Utility;

namespace LansaNo.App.Sample
{
    public class SampleFill2 : UIBase
    {
        public override bool IsEnableBg
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Used by both OpenAnim and CloseAnim, so opening and closing take the same 0.1 s.
        /// </summary>
        protected override float AnimSec
        {
            get
            {
                return 0.1f;
            }
        }

        void Start()
        {
            var alertObj = _UI.FindEx("ButtonAlert");
            if( null != alertObj)
            {
                var button = alertObj.GetButton();
                if (null != button)
                {
                    // ThrottleFirst lets the first click through and drops any further clicks
                    // until ClickInterval seconds have passed, so a quick double tap opens only
                    // one alert.
                    button.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval)).Subscribe(_ =>
                    {
                        // The alert is given this GameObject's name and the callback's name as
                        // strings, so the reply is tied to both names.
                        Plugins.ShowAlert("test", "あああああああああ", "cancel", "decide", gameObject.name, nameof(CallbackAlert));
                    });
                }
            }

            var reviewObj = _UI.FindEx("ButtonReview");
            if( null != reviewObj)
            {
                var button = reviewObj.GetButton();
                if(null != button)
                {
                    button.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval)).Subscribe(_ =>
                    {
                        Plugins.ShowReviewPage("YOUR_STORE_APP_ID");
                    });
                }
            }

            // Runs on each open, not just once, so the text shows current values every time the
            // screen appears.
            OnOpen().Subscribe(_ =>
            {
                _UI.FindEx("TextDpi").GetText().text = string.Format("dpi:{0}",Plugins.GetDensity());
                // The \n breaks put the label, width and height on three separate lines.
                _UI.FindEx("TextScreen").GetText().text = string.Format("native\nw:{0}\nh:{1}", ScreenUtility.GetNativeWidth(),ScreenUtility.GetNativeHeight());
            });
        }

        void Update()
        {

        }

        /// <summary>
        /// Starts one canvas width to the right and slides to x = 0 over AnimSec (0.1 s), then
        /// calls cb.
        /// </summary>
        protected override void OpenAnim(UnityEngine.Events.UnityAction cb)
        {
            var rt = _UI.GetRectTransform();
            rt.SetAnchoredPositionX(_CanvasSize.x);

            LeanTween.moveX(rt, 0.0f, AnimSec).setOnComplete(() =>
            {
                cb.Invoke();
            });
        }

        protected override void CloseAnim(UnityEngine.Events.UnityAction cb)
        {
            // Mirrors OpenAnim by moving back to one canvas width right; cb runs only once the
            // tween completes.
            LeanTween.moveX(_UI.GetRectTransform(), _CanvasSize.x, AnimSec).setOnComplete(() =>
            {
                cb.Invoke();
            });
        }

        /// <summary>
        /// Index "0" logs decide and "1" logs cancel; any other string matches no case and does
        /// nothing.
        /// </summary>
        void CallbackAlert(string index)
        {
            switch(index)
            {
                case "0":
                    Debug.Log("CallbackAlert decide");
                    break;

                case "1":
                    Debug.Log("CallbackAlert cancel");
                    break;
            }
        }
    }
}
