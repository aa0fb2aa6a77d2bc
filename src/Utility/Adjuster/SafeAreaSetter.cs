/*
 * Moves or resizes a RectTransform on vertically long screens so it clears the scaled header and
 * footer safe-area margins. The component then removes itself. Whether it moves or resizes depends
 * on the serialized flag. Awake is virtual, and the adjust methods are protected, so subclasses
 * can reuse them.
 */
using UnityEngine;
using LansaNo.Ext;

namespace LansaNo.Utility.Adjuster {
    public class SafeAreaSetter : MonoBehaviour {
        [SerializeField] private bool _IsScaling;

        /// <summary>
        /// Both margins are recomputed on every read from ScreenUtility rather than cached.
        /// </summary>
        private int SafeAreaMarginHeader => ScreenUtility.ScalingWidth2((int)ScreenUtility.SafeAreaMarginHeader);
        private int SafeAreaMarginFooter => ScreenUtility.ScalingWidth2((int)ScreenUtility.SafeAreaMarginFooter);

        protected virtual void Awake() {
            if (ScreenUtility.IsVerticallyLong()) {
                if (_IsScaling) {
                    AdjustScaling(gameObject);
                } else {
                    AdjustPosition(gameObject);
                }
            }
            Destroy(this);
        }

        /// <summary>
        /// The direction comes from this component's own local Y, not from go's.
        /// </summary>
        protected void AdjustPosition(GameObject go) {
            var rect = go.GetComponent<RectTransform>();
            // Objects above the origin are pushed down by the header margin, objects below it are
            // pushed up by the footer margin, and objects exactly at 0 are not moved.
            if (transform.localPosition.y > 0) {
                // Positioning
                rect.AddAnchoredPositionY(-SafeAreaMarginHeader);
            } else if (transform.localPosition.y < 0) {
                // Positioning
                rect.AddAnchoredPositionY(SafeAreaMarginFooter);
            }
        }

        protected void AdjustScaling(GameObject go) {
            var rect = go.GetComponent<RectTransform>();
            var size = rect.sizeDelta;
            // With header 40 and footer 20, the height shrinks by 60 and the anchored Y moves down
            // by 20.
            size.y -= SafeAreaMarginHeader + SafeAreaMarginFooter;
            rect.sizeDelta = size;
            rect.AddAnchoredPositionY(-(SafeAreaMarginHeader - SafeAreaMarginFooter));
        }
    }
}
