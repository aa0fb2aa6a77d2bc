/*
 * An attacker with the inspector damage type and the attribute mask of a sibling IAttribute
 * component, or 0 when there is none.
 */
using UnityEngine;

namespace LansaNo.App.Game.Collision
{
    /// <summary>ダメージ処理＋デッド</summary>
    public class DeadWithDamage : Gimmick.Attacker
    {
        [SerializeField] private DamageType _DamageType;
        
        protected override void Start()
        {
            _Param = new HitParam
            {
                Type = _DamageType,
                Attr = GetComponent<IAttribute>()?.Attr() ?? 0
            };
             
            base.Start();
        }
    }
}
