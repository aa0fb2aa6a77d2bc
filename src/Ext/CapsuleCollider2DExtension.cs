/*
 * Extension methods that set a CapsuleCollider2D's size or offset through one shared static
 * Vector2. The two-value setters overwrite both components. The single-axis setters copy the
 * current vector first so the other axis is kept.
 */
using UnityEngine;

namespace LansaNo.Ext
{
    public static class CapsuleCollider2DExtension
    {
        /// <summary>
        /// A reused struct; assigning it to size or offset copies it.
        /// </summary>
        static Vector2 _Cache = new Vector2();
        ///<summary>
        /// SetSizeのstaticmethod
        ///</summary>
        public static void SetSize(this CapsuleCollider2D coll, float x, float y)
        {
            // Both components are overwritten, so leftover cache values do not matter.
            _Cache.x = x;
            _Cache.y = y;

            coll.size = _Cache;
        }


        ///<summary>
        /// x値を変更します.
        ///</summary>
        public static void SetSizeX(this CapsuleCollider2D coll, float x)
        {
            // Copying the size first keeps y: a size of (1,2) with SetSizeX(3) becomes (1→3,2),
            // that is (3,2).
            _Cache = coll.size;
            _Cache.x = x;

            coll.size = _Cache;
        }


        ///<summary>
        /// y値を変更します.
        ///</summary>
        public static void SetSizeY(this CapsuleCollider2D coll, float y)
        {
            _Cache = coll.size;
            _Cache.y = y;

            coll.size = _Cache;
        }




        ///<summary>
        /// SetOffsetのstaticmethod
        ///</summary>
        public static void SetOffset(this CapsuleCollider2D coll, float x, float y)
        {
            // Overwrites both offset components.
            _Cache.x = x;
            _Cache.y = y;

            coll.offset = _Cache;
        }


        ///<summary>
        /// x値を変更します.
        ///</summary>
        public static void SetOffsetX(this CapsuleCollider2D coll, float x)
        {
            _Cache = coll.offset;
            _Cache.x = x;

            coll.offset = _Cache;
        }


        ///<summary>
        /// y値を変更します.
        ///</summary>
        public static void SetOffsetY(this CapsuleCollider2D coll, float y)
        {
            // Copies the current offset so x is kept: an offset of (0.5,0) with SetOffsetY(1)
            // becomes (0.5,1).
            _Cache = coll.offset;
            _Cache.y = y;

            coll.offset = _Cache;
        }
    }
}
