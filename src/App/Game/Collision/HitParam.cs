using System;
using UnityEngine;

namespace LansaNo.App.Game.Collision
{
    /// <summary>
    /// ヒットパラメーター
    /// </summary>
    public class HitParam
    {
        /// <summary>攻撃属性</summary>
        public DamageType Type { get; set;  }

        /// <summary>吹き飛ばし力</summary>
        public Vector3 Power { get; set; }

        /// <summary>マフィアの吹き飛ばし力補正率</summary>
        public float PowerOnMafiaRate { get; set; } = 1.0f;

        /// <summary>攻撃発生者側の属性</summary>
        public int Attr { get; set; }
        
        /// <summary>ダメージ発生元</summary>
        public Transform DamageTrans { get; set; }
    }
}
