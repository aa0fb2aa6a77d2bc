/*
 * Treats attributes as bit flags. AttrUtil.Get ORs 1 << (int)attr for each given Attr into one
 * mask, and Check reports whether two masks share a bit. The Attribute component exposes its
 * serialized list as such a mask.
 */
using UnityEngine;
namespace LansaNo.App.Game.Collision
{
    public class Attribute : MonoBehaviour, IAttribute
    {
        [SerializeField]
        private Attr[] _Attrs;
        
        int IAttribute.Attr()
        {
            return AttrUtil.Get(_Attrs);
        }
    }

    /// <summary>
    /// 属性ユーティリティ
    /// </summary>
    public static class AttrUtil
    {
        public static int Get(params Attr[] param)
        {
            int val = 0;
            foreach (Attr a in param)
            {
                // For example, Attr values 0 and 3 give 0b1001 = 9; an empty list gives 0.
                val |= 1 << (int)a;
            }

            return val;
        }

        public static bool Check(int v0, int v1) => (v0 & v1) > 0;
        public static int Not(params Attr[] param) => ~Get(param);
    }
}
