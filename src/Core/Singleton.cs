/*
 * Gives each MonoBehaviour subclass a static Instance that is found with FindObjectOfType and
 * cached. Destroy clears only that cache, so the next access searches the scene again.
 */
using UnityEngine;

namespace LansaNo.Core
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (T)FindObjectOfType(typeof(T));
                }
                return instance;
            }
        }

        /// <summary>
        /// インスタンスのみ削除(DontDestroyしか設定されてなければ)
        /// </summary>
        public void Destroy()
        {
            instance = null;
        }
    }
}
