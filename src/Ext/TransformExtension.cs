/*
 * Sets one axis of a transform's position or scale. Position and scale read back as struct copies,
 * so each setter reads the whole vector, changes one part and writes the vector back. Changing a
 * part of the value a property returns would not move the transform. The position setters work in
 * world or local space as their names say, and SetScaleX changes local scale.
 */
using UnityEngine;

namespace LansaNo.Ext
{
    /// <summary>
    /// Per-axis setters for position and scale.
    /// </summary>
    public static class TransformExtension
    {
        ///<summary>
        /// ワールド座標のy値を変更します.
        ///</summary>
        public static void SetPositionY(this Transform transform, float y)
        {
            // Setting world y on a child object also changes its localPosition, by an amount that
            // depends on the parent's transform.
            var pos = transform.position;
            pos.y = y;
            transform.position = pos;
        }

        ///<summary>
        /// ワールド座標のz値を変更します.
        ///</summary>
        public static void SetPositionZ(this Transform transform, float z)
        {
            var pos = transform.position;
            pos.z = z;
            transform.position = pos;
        }

        ///<summary>
        /// ローカル座標のx値を変更します.
        ///</summary>
        public static void SetLocalPositionX(this Transform transform, float x)
        {
            var pos = transform.localPosition;
            pos.x = x;
            transform.localPosition = pos;
        }

        ///<summary>
        /// ローカル座標のy値を変更します.
        ///</summary>
        public static void SetLocalPositionY(this Transform transform, float y)
        {
            var pos = transform.localPosition;
            pos.y = y;
            transform.localPosition = pos;
        }

        ///<summary>
        /// スケールのx値を変更します.
        ///</summary>
        public static void SetScaleX(this Transform transform, float x)
        {
            // Local scale only; the scale seen in the world also depends on the parents.
            var scale = transform.localScale;
            scale.x = x;
            transform.localScale = scale;
        }
    }
}
