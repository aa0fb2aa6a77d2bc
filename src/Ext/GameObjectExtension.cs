using UnityEngine;
using UnityEngine.UI;

namespace LansaNo.Ext
{
    /// <summary>
    /// Child lookups and component access on a GameObject.
    /// </summary>
    public static class GameObjectExtension
    {
        ///<summary>
        /// 名前で子孫を探します(非アクティブも含む).
        ///</summary>
        public static GameObject FindEx(this GameObject go, string name)
        {
            // Depth first over every descendant, active or not; the first match wins.
            foreach (Transform child in go.transform)
            {
                if (child.name == name) return child.gameObject;
                var found = child.gameObject.FindEx(name);
                if (found != null) return found;
            }
            return null;
        }

        ///<summary>
        /// FindObjectのstaticmethod
        ///</summary>
        public static GameObject FindObject(this GameObject go, string name)
        {
            return go.FindEx(name);
        }

        ///<summary>
        /// GetButtonのstaticmethod
        ///</summary>
        public static Button GetButton(this GameObject go)
        {
            return go.GetComponent<Button>();
        }

        ///<summary>
        /// GetTextのstaticmethod
        ///</summary>
        public static Text GetText(this GameObject go)
        {
            return go.GetComponent<Text>();
        }

        ///<summary>
        /// 子のTextを取得します.
        ///</summary>
        public static Text GetChildText(this GameObject go)
        {
            return go.GetComponentInChildren<Text>(true);
        }

        ///<summary>
        /// GetImageのstaticmethod
        ///</summary>
        public static Image GetImage(this GameObject go)
        {
            return go.GetComponent<Image>();
        }

        ///<summary>
        /// GetRectTransformのstaticmethod
        ///</summary>
        public static RectTransform GetRectTransform(this GameObject go)
        {
            return go.GetComponent<RectTransform>();
        }

        ///<summary>
        /// GetSpriteRendererのstaticmethod
        ///</summary>
        public static SpriteRenderer GetSpriteRenderer(this GameObject go)
        {
            return go.GetComponent<SpriteRenderer>();
        }

        ///<summary>
        /// 直下の子をすべてアクティブ/非アクティブにします.
        ///</summary>
        public static void SetActiveChild(this GameObject go, bool active)
        {
            foreach (Transform child in go.transform)
            {
                child.gameObject.SetActive(active);
            }
        }

        ///<summary>
        /// 自身と子孫のレイヤーを変更します.
        ///</summary>
        public static void SetLayer(this GameObject go, int layer)
        {
            go.layer = layer;
            foreach (Transform child in go.transform)
            {
                child.gameObject.SetLayer(layer);
            }
        }
    }
}
