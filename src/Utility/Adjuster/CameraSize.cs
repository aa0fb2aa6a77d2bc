/*
 * Widens the camera's orthographic size or its field of view by the aspect factor once, in Awake.
 */
using UnityEngine;

namespace LansaNo.Utility.Adjuster {
    public class CameraSize : MonoBehaviour {
        private void Awake() {
            var camera = GetComponent<Camera>();
            // The factor is clamped to at least 1, so the view never shrinks; for example 1.2
            // turns an orthographic size of 5 into 6.
            float aspect = Mathf.Max(ScreenUtility.ScalingAspect2(), 1f);
            if(camera.orthographic) {
                camera.orthographicSize *= aspect;
            } else {
                camera.fieldOfView *= aspect;
            }
        }
    }
}
