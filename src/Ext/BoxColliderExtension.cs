/*
 * Extension methods that set a 3D BoxCollider's size or center through one shared static Vector3.
 * SetSize and SetCenter overwrite all three components. The single-axis methods copy the current
 * vector first so the other two axes are kept.
 */
using UnityEngine;

namespace LansaNo.Ext
{
    public static class BoxColliderExtension
    {
        /// <summary>
        /// A reused struct; assigning it to size or center copies it.
        /// </summary>
        static Vector3 _Cache = new Vector3();
        ///<summary>
        /// SetSizeのstaticmethod
        ///</summary>
        public static void SetSize(this BoxCollider coll, float x,float y,float z)
        {
            // All three components are set, so leftover cache values do not matter.
            _Cache.x = x;
            _Cache.y = y;
            _Cache.z = z;

            coll.size = _Cache;
        }


        ///<summary>
        /// x値を変更します.
        ///</summary>
        public static void SetSizeX(this BoxCollider coll, float x)
        {
            // Copying first keeps y and z: a size of (1,2,3) with SetSizeX(4) becomes (4,2,3).
            _Cache = coll.size;
            _Cache.x = x;

            coll.size = _Cache;
        }


        ///<summary>
        /// y値を変更します.
        ///</summary>
        public static void SetSizeY(this BoxCollider coll, float y)
        {
            _Cache = coll.size;
            _Cache.y = y;

            coll.size = _Cache;
        }


        ///<summary>
        /// z値を変更します.
        ///</summary>
        public static void SetSizeZ(this BoxCollider coll, float z)
        {
            // Changes only z: a size of (1,2,3) with SetSizeZ(0) becomes (1,2,0).
            _Cache = coll.size;
            _Cache.z = z;

            coll.size = _Cache;
        }




        ///<summary>
        /// SetCenterのstaticmethod
        ///</summary>
        public static void SetCenter(this BoxCollider coll, float x, float y, float z)
        {
            _Cache.x = x;
            _Cache.y = y;
            _Cache.z = z;

            // Writes the collider's center, which is the 3D counterpart of offset.
            coll.center = _Cache;
        }

        ///<summary>
        /// x値を変更します.
        ///</summary>
        public static void SetOffsetX(this BoxCollider coll, float x)
        {
            // Although named Offset, this and the next two methods write the center property, one
            // axis at a time.
            _Cache = coll.center;
            _Cache.x = x;

            coll.center = _Cache;
        }


        ///<summary>
        /// y値を変更します.
        ///</summary>
        public static void SetOffsetY(this BoxCollider coll, float y)
        {
            // Copies the current center so x and z are kept: a center of (0,1,0) with
            // SetOffsetY(2) becomes (0,2,0).
            _Cache = coll.center;
            _Cache.y = y;

            coll.center = _Cache;
        }


        ///<summary>
        /// z値を変更します.
        ///</summary>
        public static void SetOffsetZ(this BoxCollider coll, float z)
        {
            _Cache = coll.center;
            _Cache.z = z;

            coll.center = _Cache;
        }
    }
}
