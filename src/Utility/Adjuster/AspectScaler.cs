/*
 * Applies a uniform local scale on start, using one aspect-based factor on vertically long screens
 * and another on other screens.
 */
using UnityEngine;
using LansaNo.Ext;

namespace LansaNo.Utility.Adjuster {
    public class AspectScaler : MonoBehaviour {
        private void Start() {
            var scale = 1f;
            if(ScreenUtility.IsVerticallyLong()) {
                scale = ScreenUtility.ScalingAspect2();
            } else {
                scale = ScreenUtility.ScalingAspect();
            }
            transform.localScale = Vector3.one * scale;
        }
    }
}
