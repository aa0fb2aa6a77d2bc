/*
 * Extension methods for a UI Image's color and a GameObject's Image sprite. Each color method
 * fills one shared static Color and assigns it. Channels that are not passed in are copied from
 * the image's current color, so only the named channel or channels change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LansaNo.Ext
{
    public static class ImageExtension
    {
        /// <summary>
        /// A reused struct; assigning it to image.color copies it.
        /// </summary>
        static Color _Cache = new Color();

        ///<summary>
        /// SetColor(float r, float g, float b)のstaticmethod
        ///</summary>
        public static void SetColor(this Image image, float r, float g, float b)
        {
            _Cache.r = r;
            _Cache.g = g;
            _Cache.b = b;
            // Keeps the current alpha: an image with color (1,1,1,0.5) and SetColor(1,0,0) becomes
            // (1,0,0,0.5).
            _Cache.a = image.color.a;

            image.color = _Cache;
        }

        ///<summary>
        /// SetColor(float r, float g, float b, float a)のstaticmethod
        ///</summary>
        public static void SetColor(this Image image, float r, float g, float b, float a)
        {
            // All four channels come from the arguments, so the current color is not read.
            _Cache.r = r;
            _Cache.g = g;
            _Cache.b = b;
            _Cache.a = a;
            image.color = _Cache;
        }


        ///<summary>
        /// r値を変更します.
        ///</summary>
        public static void SetColorR(this Image image, float r)
        {
            // Reads the other three channels from image.color, so only red changes.
            _Cache.r = r;
            _Cache.g = image.color.g;
            _Cache.b = image.color.b;
            _Cache.a = image.color.a;
            image.color = _Cache;
        }


        ///<summary>
        /// g値を変更します.
        ///</summary>
        public static void SetColorG(this Image image, float g)
        {
            _Cache.r = image.color.r;
            _Cache.g = g;
            _Cache.b = image.color.b;
            _Cache.a = image.color.a;
            image.color = _Cache;
        }


        ///<summary>
        /// b値を変更します.
        ///</summary>
        public static void SetColorB(this Image image, float b)
        {
            _Cache.r = image.color.r;
            _Cache.g = image.color.g;
            _Cache.b = b;
            _Cache.a = image.color.a;
            image.color = _Cache;
        }


        ///<summary>
        /// a値を変更します.
        ///</summary>
        public static void SetColorA(this Image image, float a)
        {
            _Cache.r = image.color.r;
            _Cache.g = image.color.g;
            _Cache.b = image.color.b;
            // Only alpha changes: (0.2,0.4,0.6,1) with SetColorA(0) becomes (0.2,0.4,0.6,0).
            _Cache.a = a;
            image.color = _Cache;
        }




        ///<summary>
        /// SetSpriteのstaticmethod
        ///</summary>
        public static void SetSprite(this GameObject go, Sprite sprite)
        {
            // Sets the sprite on the Image that GetImage returns for this object.
            go.GetImage().sprite = sprite;
        }
        

        ///<summary>
        /// GetSpriteのstaticmethod
        ///</summary>
        public static Sprite GetSprite(this GameObject go)
        {
            // Returns the sprite of the Image that GetImage returns.
            return go.GetImage().sprite;
        }
    }
}
