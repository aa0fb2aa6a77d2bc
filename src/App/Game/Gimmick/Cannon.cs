/*
 * Fires shells from a muzzle whenever a Human or Enemy layer object is in front of it, no more
 * often than _Interval. Each frame, a thin box is cast forward up to 10 units. When the first
 * non-trigger hit is on one of those layers, a shell spawns facing along the muzzle and the fire
 * animation plays.
 */
namespace LansaNo.App.Game.Gimmick
{
    using System;
    using System.Linq;
    using UnityEngine;
    using LansaNo.App.Game.Collision;
    using LansaNo.App.Game.Rope;
    using UniRx;
    using UniRx.Triggers;

    public class Cannon : MonoBehaviour
    {
        [SerializeField]
        private Transform _Muzzle = null;
        [SerializeField]
        private GameObject _PrefabShell = null;
        [SerializeField]
        private float _Interval = 0.5f;
        
        private void Start()
        {
            var layerHuman  = Layer.Number("Human");
            var layerEnemy  = Layer.Number("Enemy");
            // The cast mask is built from Layer.Exclusive for the "Rope" and "IgnoreHuman" layers.
            var mask = Layer.Exclusive("Rope") & Layer.Exclusive("IgnoreHuman");
            var result = new RaycastHit();
            var halfExtents = new Vector3(0.01f, 0.3f, 0.5f);
            // Starting one interval in the past lets the cannon fire on the first frame a target
            // is seen.
            var time = - this._Interval;
            var anim = GetComponentInChildren<Animator>();
            var handleId = Animator.StringToHash("Action");
                
            this
                .UpdateAsObservable()
                .Where(_ => this.enabled)
                .Where(_ => Time.time - time >= this._Interval)
                .Where(_ => Physics.BoxCast(_Muzzle.position, halfExtents, _Muzzle.forward, out result, _Muzzle.rotation * Quaternion.Inverse(_Muzzle.localRotation), 10, mask, QueryTriggerInteraction.Ignore))
                .Where(_ => result.collider.gameObject.layer == layerHuman || result.collider.gameObject.layer == layerEnemy)
                .Subscribe(_ =>
                {
                    // Recording the shot time restarts the interval gate above.
                    time = Time.time;
                    GameObject.Instantiate(this._PrefabShell, _Muzzle.position, Quaternion.LookRotation(_Muzzle.forward));
                    anim.SetTrigger(handleId);
                    
                });
        }
    }
}
