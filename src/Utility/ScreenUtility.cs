using UnityEngine;

namespace LansaNo.Utility
{
    /// <summary>
    /// The screen's shape against the 640x1136 design size. Aspect values are 1 on a screen of the
    /// design's shape, above 1 on a taller one and below 1 on a wider one.
    /// </summary>
    public static class ScreenUtility
    {
        private static float Aspect => (float)Screen.height / Screen.width / ((float)Resolution.DefaultHeight / Resolution.DefaultWidth);

        /// <summary>
        /// 3:2 or wider, as the 640x960 iPhone 4.
        /// </summary>
        public static bool IsIphone4()
        {
            return (float)Screen.height / Screen.width <= 1.5f;
        }

        /// <summary>
        /// Taller than the design size.
        /// </summary>
        public static bool IsVerticallyLong()
        {
            return Aspect > 1.01f;
        }

        /// <summary>
        /// Screen pixels per design unit across the width.
        /// </summary>
        public static float GetDensity()
        {
            return (float)Screen.width / Resolution.DefaultWidth;
        }

        /// <summary>
        /// Below 1 on a screen wider than the design, so content shrinks to fit its height.
        /// </summary>
        public static float ScalingAspect()
        {
            return Mathf.Min(Aspect, 1f);
        }

        /// <summary>
        /// Above 1 on a screen taller than the design.
        /// </summary>
        public static float ScalingAspect2()
        {
            return Aspect;
        }

        /// <summary>
        /// Screen pixels to design units, by the width.
        /// </summary>
        public static float ScalingWidth(int pixel)
        {
            return pixel * (float)Resolution.DefaultWidth / Screen.width;
        }

        public static int ScalingWidth2(int pixel)
        {
            return (int)ScalingWidth(pixel);
        }

        /// <summary>
        /// Design units to screen pixels, by the height.
        /// </summary>
        public static int ScalingHeight(int unit)
        {
            return (int)(unit * (float)Screen.height / Resolution.DefaultHeight);
        }

        /// <summary>
        /// Pixels above the safe area (a notch).
        /// </summary>
        public static float SafeAreaMarginHeader => Screen.height - Screen.safeArea.yMax;

        /// <summary>
        /// Pixels below the safe area.
        /// </summary>
        public static float SafeAreaMarginFooter => Screen.safeArea.yMin;

        public static int GetNativeWidth()
        {
            return Screen.width;
        }

        public static int GetNativeHeight()
        {
            return Screen.height;
        }
    }
}
