/*
 * Sets only the alpha of a Text's color and keeps its red, green and blue.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LansaNo.Ext
{
    /// <summary>
    /// Color setters for Text.
    /// </summary>
    public static class TextExtension
    {
        /// <summary>
        /// Shared by every call; each call overwrites all four channels before use, so nothing
        /// carries over between calls.
        /// </summary>
        static Color _Cache = new Color();

        ///<summary>
        /// a値を変更します.
        ///</summary>
        public static void SetColorA(this Text text, float a)
        {
            // For example, a color of (1, 0, 0, 1) with a of 0.5 becomes (1, 0, 0, 0.5).
            _Cache.r = text.color.r;
            _Cache.g = text.color.g;
            _Cache.b = text.color.b;
            _Cache.a = a;
            text.color = _Cache;
        }
    }
}
