/*
 * Base for breakable objects that react only to explosion hits. Receiving a hit through IHit
 * forwards the HitParam to _BreakStream when its attribute matches Explosion, and subclasses
 * subscribe to that stream to break themselves. CreateEffect spawns a particle effect pushed along
 * the hit direction.
 */
namespace LansaNo.App.Game.Gimmick
{
    using UnityEngine;
    using LansaNo.App.Game.Actor;
    using LansaNo.App.Game.Collision;
    using UniRx;

    public class BreakBase : MonoBehaviour, IHit
    {
        #region Members
     
        /// <summary> 破壊時のエフェクト </summary>
        [SerializeField]
        protected GameObject _PrefabEffect = null;
        
        #endregion

        #region Properties
        /// <summary> 破壊通知ストリーム </summary>
        protected Subject<HitParam> _BreakStream = new Subject<HitParam>();

        #endregion

        #region Methods

        void IHit.OnHit(HitParam param)
        {
            var attr = AttrUtil.Get(Attr.Explosion);
            // Hits without the Explosion attribute are ignored entirely and produce no stream
            // event.
            if (AttrUtil.Check(param.Attr, attr))
            {
                _BreakStream.OnNext(param);
            }
        }
        
        /// <summary>エフェクト作成</summary>
        protected void CreateEffect(GameObject prefab, Transform trans, HitParam param)
        {
            if (prefab == null)
            {
                return;
            }
            
            // Uses the first child's rotation, so this object must have at least one child. The
            // prefab must also carry a ParticleSystem.
            var rot = this.transform.GetChild(0).rotation;
            var effect = GameObject.Instantiate(prefab, trans.position, rot);
            var particle = effect.GetComponent<ParticleSystem>().velocityOverLifetime;
            // Direction of the hit scaled to speed 5, e.g. Power (3,4,0) gives (3,4,0) and
            // (30,40,0) also gives (3,4,0); zero power gives no velocity.
            var v = param.Power.normalized * 5f;
            particle.x = v.x;
            particle.y = v.y;
            particle.z = v.z;
        }
        
        #endregion
    }
}
