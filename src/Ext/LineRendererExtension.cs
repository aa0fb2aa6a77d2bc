/*
 * Sets the alpha of a LineRenderer's start and end colors to one value, using a shared static
 * Color. Each end keeps its own RGB.
 */
using UnityEngine;

namespace LansaNo.Ext
{
    public static class LineRendererExtension
    {
        static Color _Cache = new Color();

        ///<summary>
        /// a値を変更します.
        ///</summary>
        public static void SetColorA(this LineRenderer line, float a)
        {
            // The start color's RGB is copied so that only its alpha changes.
            _Cache.r = line.startColor.r;
            _Cache.g = line.startColor.g;
            _Cache.b = line.startColor.b;
            _Cache.a = a;
            line.startColor = _Cache;

            // The end color is read again on its own, so a gradient between two RGB colors is kept
            // and only its alpha changes.
            _Cache.r = line.endColor.r;
            _Cache.g = line.endColor.g;
            _Cache.b = line.endColor.b;
            _Cache.a = a;
            line.endColor = _Cache;
        }
    }
}
