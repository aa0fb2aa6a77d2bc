using UnityEngine;

namespace LansaNo.Utility
{
    /// <summary>
    /// Holds the font of a language, on a prefab under Resources/Font that TextData loads.
    /// </summary>
    public class FontAsset : MonoBehaviour
    {
        public Font Data;
    }
}
