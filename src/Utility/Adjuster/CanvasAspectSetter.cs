/*
 * On vertically long screens, makes the sibling CanvasScaler match width only. The component then
 * removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LansaNo.Utility.Adjuster {
    public class CanvasAspectSetter : MonoBehaviour {
        private void Awake() {
            if(ScreenUtility.IsVerticallyLong()) {
                var scaler = GetComponent<CanvasScaler>();
                scaler.matchWidthOrHeight = 0;
            }
            // Only the component is destroyed, so this runs once per object.
            Destroy(this);
        }
    }
}
