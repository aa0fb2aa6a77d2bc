/*
 * A UIBase popup whose IsBgMask override returns false, so it opts out of the background mask.
 */
using UnityEngine;
using LansaNo.Core.UI;
using LansaNo.Core;
using LansaNo.Ext;

namespace LansaNo.App.Sample
{
    public class SamplePopup2 : UIBase
    {
        public override bool IsBgMask
        {
            get
            {
                return false;
            }
        }

        void Start()
        {
        
        }

        void Update()
        {
        
        }

    }
}
