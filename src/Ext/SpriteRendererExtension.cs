/*
 * Extension methods that set a SpriteRenderer's color or size, and a GameObject's sprite. Color
 * setters fill one shared static Color and copy any channel not passed in from the current color.
 * The size setters use a separate shared Vector2 and keep the other dimension.
 */
using UnityEngine;

namespace LansaNo.Ext
{
    public static class SpriteRendererExtension
    {
        /// <summary>
        /// A reused struct for colors; assigning it copies it.
        /// </summary>
        static Color _Cache = new Color();
        /// <summary>
        /// A separate reused struct for size, so color and size calls do not share storage.
        /// </summary>
        static Vector2 _CacheVec2 = new Vector2();

        ///<summary>
        /// SetColorのstaticmethod
        ///</summary>
        public static void SetColor(this SpriteRenderer sprite, float r, float g, float b)
        {
            _Cache.r = r;
            _Cache.g = g;
            _Cache.b = b;
            // Keeps the current alpha: a color of (1,1,1,0.3) with SetColor(0,1,0) becomes
            // (0,1,0,0.3).
            _Cache.a = sprite.color.a;
            sprite.color = _Cache;
        }

        ///<summary>
        /// SetColorのstaticmethod
        ///</summary>
        public static void SetColor(this SpriteRenderer sprite, float r, float g, float b, float a)
        {
            // All four channels come from the arguments, so the current color is not read.
            _Cache.r = r;
            _Cache.g = g;
            _Cache.b = b;
            _Cache.a = a;
            sprite.color = _Cache;
        }


        ///<summary>
        /// r値を変更します.
        ///</summary>
        public static void SetColorR(this SpriteRenderer sprite, float r)
        {
            // Reads the other channels from sprite.color, so only red changes.
            _Cache.r = r;
            _Cache.g = sprite.color.g;
            _Cache.b = sprite.color.b;
            _Cache.a = sprite.color.a;
            sprite.color = _Cache;
        }
        ///<summary>
        /// g値を変更します.
        ///</summary>
        public static void SetColorG(this SpriteRenderer sprite, float g)
        {
            _Cache.r = sprite.color.r;
            _Cache.g = g;
            _Cache.b = sprite.color.b;
            _Cache.a = sprite.color.a;
            sprite.color = _Cache;
        }
        ///<summary>
        /// b値を変更します.
        ///</summary>
        public static void SetColorB(this SpriteRenderer sprite, float b)
        {
            _Cache.r = sprite.color.r;
            _Cache.g = sprite.color.g;
            _Cache.b = b;
            _Cache.a = sprite.color.a;
            sprite.color = _Cache;
        }
        ///<summary>
        /// a値を変更します.
        ///</summary>
        public static void SetColorA(this SpriteRenderer sprite, float a)
        {
            _Cache.r = sprite.color.r;
            _Cache.g = sprite.color.g;
            _Cache.b = sprite.color.b;
            // Only alpha changes: (1,0,0,1) with SetColorA(0.5) becomes (1,0,0,0.5).
            _Cache.a = a;
            sprite.color = _Cache;
        }




        ///<summary>
        /// Spriteを表示
        ///</summary>
        public static void SetSprite(this GameObject go,Sprite sprite)
        {
            // Sets the sprite on the SpriteRenderer that GetSpriteRenderer returns for this
            // object.
            go.GetSpriteRenderer().sprite = sprite;
        }




        ///<summary>
        /// Spriteの横幅を変更します
        ///</summary>
        public static void SetSizeX(this SpriteRenderer sprite, float x)
        {
            // In Unity, SpriteRenderer.size changes the drawn sprite only in Sliced or Tiled draw
            // mode. Here y is kept: a size of (2,1) with SetSizeX(4) becomes (4,1).
            _CacheVec2.x = x;
            _CacheVec2.y = sprite.size.y;

            sprite.size = _CacheVec2;
        }


        ///<summary>
        /// Spriteの高さを変更します
        ///</summary>
        public static void SetSizeY(this SpriteRenderer sprite, float y)
        {
            // Keeps the current width: a size of (2,1) with SetSizeY(3) becomes (2,3).
            _CacheVec2.x = sprite.size.x;
            _CacheVec2.y = y;

            sprite.size = _CacheVec2;
        }
    }
}
