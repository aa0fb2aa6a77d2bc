/*
 * Extension methods that set or add to a RectTransform's anchoredPosition, or set its sizeDelta,
 * through one shared static Vector2. Single-axis methods read the current vector so the other axis
 * is kept. The Add methods offset the current position instead of replacing it.
 */
using UnityEngine;

namespace LansaNo.Ext
{

    public static class RectTransformExtension
    {
        /// <summary>
        /// A reused struct; assigning it to a RectTransform property copies it.
        /// </summary>
        static Vector2 _Cache = new Vector2();
        ///<summary>
        /// x、y値を直接指定して変更する.
        ///</summary>
        public static void SetAnchoredPosition( this RectTransform rect, float x, float y )
        {
            // Vector2.Set overwrites both components of the cache.
            _Cache.Set( x, y );
            rect.anchoredPosition = _Cache;
        }

        ///<summary>
        /// x値を変更します.
        ///</summary>
        public static void SetAnchoredPositionX( this RectTransform rect, float x )
        {
            // Keeps the current y: a position of (10,20) with SetAnchoredPositionX(0) becomes
            // (0,20).
            _Cache.Set( x, rect.anchoredPosition.y );
            rect.anchoredPosition = _Cache;
        }
        ///<summary>
        /// y値を変更します.
        ///</summary>
        public static void SetAnchoredPositionY( this RectTransform rect, float y )
        {
            _Cache.Set( rect.anchoredPosition.x, y );
            rect.anchoredPosition = _Cache;
        }

        ///<summary>
        /// x、y値を直接指定して足しこむ
        ///</summary>
        public static void AddAnchoredPosition( this RectTransform rect, float x, float y )
        {
            // Adds to the current position: (10,20) with AddAnchoredPosition(5,-5) becomes
            // (15,15).
            _Cache.Set( rect.anchoredPosition.x + x, rect.anchoredPosition.y + y );
            rect.anchoredPosition = _Cache;
        }
        ///<summary>
        /// x値を変更します.
        ///</summary>
        public static void AddAnchoredPositionX( this RectTransform rect, float x )
        {
            // Moves only along x: (10,20) with AddAnchoredPositionX(3) becomes (13,20).
            _Cache.Set( rect.anchoredPosition.x + x, rect.anchoredPosition.y );
            rect.anchoredPosition = _Cache;
        }
        ///<summary>
        /// y値を変更します.
        ///</summary>
        public static void AddAnchoredPositionY( this RectTransform rect, float y )
        {
            _Cache.Set( rect.anchoredPosition.x, rect.anchoredPosition.y + y );
            rect.anchoredPosition = _Cache;
        }

        ///<summary>
        /// x、y値を直接指定して変更する
        ///</summary>
        public static void SetSize( this RectTransform rect, float x, float y )
        {
            // sizeDelta is measured relative to the anchors, so it matches the on-screen size only
            // when the anchors meet at one point.
            _Cache.Set( x, y );
            rect.sizeDelta = _Cache;
        }
        ///<summary>
        /// x値を変更します.
        ///</summary>
        public static void SetSizeX( this RectTransform rect, float x )
        {
            // Keeps the current height: a sizeDelta of (100,50) with SetSizeX(80) becomes (80,50).
            _Cache.Set( x, rect.sizeDelta.y );
            rect.sizeDelta = _Cache;
        }
        ///<summary>
        /// y値を変更します.
        ///</summary>
        public static void SetSizeY( this RectTransform rect, float y )
        {
            // Keeps the current width: (100,50) with SetSizeY(30) becomes (100,30).
            _Cache.Set( rect.sizeDelta.x, y );
            rect.sizeDelta = _Cache;
        }
    }
}
