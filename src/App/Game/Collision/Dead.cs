/*
 * An attacker whose hit always has the Death damage type, with the attribute mask from a sibling
 * IAttribute component, or 0 without one.
 */
using UnityEngine;

namespace LansaNo.App.Game.Collision
{
    /// <summary>
    /// デッド
    /// </summary>
    public class Dead : Gimmick.Attacker
    {
        protected override void Start()
        {
            _Param = new HitParam
            {
                Type = DamageType.Death,
                Attr = GetComponent<IAttribute>()?.Attr() ?? 0
            };
            
            base.Start();
        }
    }
}
