/*
 * An attacker that hits with the damage type chosen in the inspector and takes its attribute mask
 * from an IAttribute component on the same object, falling back to 0 when none is present.
 */
using UnityEngine;

namespace LansaNo.App.Game.Collision
{
    // ダメージ処理
    public class Damage : Gimmick.Attacker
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
