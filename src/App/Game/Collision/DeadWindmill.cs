/*
 * An explosion-type attacker whose push is recomputed on each hit. The push is perpendicular to
 * the line from this object to the target, in the XY plane.
 */
using UnityEngine;

namespace LansaNo.App.Game.Collision
{
    public class DeadWindmill : Gimmick.Attacker
    {
        [SerializeField] private float _Power = 50.0f;
        
        protected override void Start()
        {
            _Param = new HitParam
            {
                Type = DamageType.Explosion,
                Attr = GetComponent<IAttribute>()?.Attr() ?? 0
            };            
            
            base.Start();
        }

        protected override void OnHit(Collider collider)
        {
            Vector3 diff = collider.transform.position - transform.position;
            // Zeroing z keeps the push in the XY plane. A target at the same XY position
            // normalizes to zero and gets no push.
            diff.z = 0.0f;
            diff.Normalize();
            // Crossing back (0,0,-1) with the direction rotates it 90 degrees. For example, a
            // target to the right, (1,0,0), is pushed along (0,-1,0).
            diff = Vector3.Cross(Vector3.back, diff);
            
            _Param.Power = diff * _Power;
        }
    }
}
