/*
 * A UIBase screen with its background disabled that opens by sliding down from one canvas height
 * above to y = 0. It closes by sliding back up, and each slide takes 0.2 s. Both animations call
 * the supplied callback only when their tween finishes.
 */
using UnityEngine;
using LansaNo.Core.UI;
using LansaNo.Core;
using LansaNo.Ext;

namespace LansaNo.App.Sample
{
    public class SampleFill3 : UIBase
    {
        public override bool IsEnableBg
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Shared by both tweens, so open and close each last 0.2 s.
        /// </summary>
        protected override float AnimSec
        {
            get
            {
                return 0.2f;
            }
        }

        void Start()
        {

        }

        void Update()
        {

        }

        /// <summary>
        /// Starts one canvas height up and slides down to y = 0 over AnimSec (0.2 s), then calls
        /// cb.
        /// </summary>
        protected override void OpenAnim(UnityEngine.Events.UnityAction cb)
        {
            var rt = _UI.GetRectTransform();
            rt.SetAnchoredPositionY(_CanvasSize.y);

            LeanTween.moveY(rt, 0.0f, AnimSec).setOnComplete(() =>
            {
                cb.Invoke();
            });
        }

        protected override void CloseAnim(UnityEngine.Events.UnityAction cb)
        {
            // Returns to the same start height that OpenAnim uses, so reopening begins from a
            // matching position.
            LeanTween.moveY(_UI.GetRectTransform(), _CanvasSize.y, AnimSec).setOnComplete(() =>
            {
                cb.Invoke();
            });
        }

    }
}
