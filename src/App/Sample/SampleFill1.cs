/*
 * Declares a UIBase screen with its background turned off and three buttons assigned in the
 * Inspector.
 */
using UnityEngine;
using LansaNo.Core.UI;
using LansaNo.Core;
using LansaNo.Ext;
using UnityEngine.UI;
using UniRx;

namespace LansaNo.App.Sample
{
    public class SampleFill1 : UIBase
    {
        public override bool IsEnableBg
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Private but serialized, so each reference is set in the Inspector.
        /// </summary>
        [SerializeField]
        private Button _BtnAdBanner;

        [SerializeField]
        private Button _BtnAdRectangle;

        [SerializeField]
        private Button _BtnAdPopup;
    }
}
