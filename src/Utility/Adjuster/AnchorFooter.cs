/*
 * Lifts a footer's anchored Y by a serialized offset, scaled by screen density and the reference
 * resolution, and on vertically long screens also adds the scaled bottom safe-area margin.
 */
using UnityEngine;
using LansaNo.Ext;

namespace LansaNo.Utility.Adjuster {
    public class AnchorFooter : MonoBehaviour {
        [SerializeField] private float OffsetY = 250;

        private void Start() {
            // On these devices the authored position is left untouched.
            if(ScreenUtility.IsIphone4()) return;

            float addPosY = ScreenUtility.GetDensity() * OffsetY;
            float y = 1136f / Resolution.DefaultHeight * addPosY;

            if(ScreenUtility.IsVerticallyLong()) {
                // Tall screens scale against the reference width instead of the height.
                y = 640f / Resolution.DefaultWidth * addPosY;
                y += ScreenUtility.ScalingWidth((int)ScreenUtility.SafeAreaMarginFooter);
            }
            gameObject.GetRectTransform().SetAnchoredPositionY(y);
        }
    }
}
