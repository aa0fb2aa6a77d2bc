/*
 * A UIBase popup with a zero animation time and IsBgMask set to false, so it opts out of the
 * background mask.
 */
using UnityEngine;
using LansaNo.Core.UI;
using LansaNo.Core;
using LansaNo.Ext;
using UnityEngine.UI;
using UniRx;
using UnityEngine.Events;

namespace LansaNo.App.Sample
{
    public class SamplePopupAd : UIBase
    {
        /// <summary>
        /// Zero seconds, so any base-class animation that uses AnimSec finishes at once.
        /// </summary>
        protected override float AnimSec
        {
            get
            {
                return 0.0f;
            }
        }

        public override bool IsBgMask
        {
            get
            {
                return false;
            }
        }

        void Start()
        { }

        void Update()
        { }
    }
}
