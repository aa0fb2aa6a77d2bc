/*
 * An attacker that fills _Param and then runs the base Start. The hit is explosion-typed, carries
 * the Explosion attribute, and pushes along the object's local up axis scaled by _Power.
 * _PowerMafiaRate is passed along as the separate rate for mafia targets.
 */
using UnityEngine;
namespace LansaNo.App.Game.Collision
{
    /// <summary>
    /// 吹き飛ばし
    /// </summary>
    public class BlowAway : Gimmick.Attacker
    {
        [SerializeField] private float _Power = 500.0f;
        [SerializeField] private float _PowerMafiaRate = 0.4f;
        
        protected override void Start()
        {
            // Power is captured once here, so rotating the object later does not change the push
            // direction.
            _Param = new HitParam
            {
                Type    = DamageType.Explosion,
                Attr    = AttrUtil.Get(Attr.Explosion),
                Power   = this.transform.up * _Power,
                PowerOnMafiaRate = _PowerMafiaRate
            };
            
            base.Start();
        }
    }
}
