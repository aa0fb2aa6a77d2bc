/*
 * Stretches a header RectTransform on vertically long screens so that it also covers the top
 * safe-area margin. The component then removes itself.
 */
using UnityEngine;
using LansaNo.Ext;

namespace LansaNo.Utility.Adjuster {
    public class HeaderSetter : MonoBehaviour {
        private int SafeAreaMarginHeader => ScreenUtility.ScalingWidth2((int)ScreenUtility.SafeAreaMarginHeader);
        private int SafeAreaMarginFooter => ScreenUtility.ScalingWidth2((int)ScreenUtility.SafeAreaMarginFooter);

        private void Awake() {
            if (ScreenUtility.IsVerticallyLong()) {
                // Scaling
                var rect = gameObject.GetRectTransform();
                var size = rect.sizeDelta;
                // With a centered pivot, adding m to the height extends both edges by m/2; the
                // downward shift of m/2 then keeps the top edge fixed and moves the bottom edge
                // down by the full m.
                size.y += SafeAreaMarginHeader;
                rect.sizeDelta = size;
                rect.AddAnchoredPositionY(-SafeAreaMarginHeader * 0.5f);
            }
            Destroy(this);
        }
    }
}
