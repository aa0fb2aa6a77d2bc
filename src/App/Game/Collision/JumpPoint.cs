/*
 * A trigger that launches anything carrying an IJumper on the entering collider or one of its
 * parents. On every entry it calls Prepare with this point's position, then Jump with the fixed
 * _Power.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using LansaNo.App.Game.Actor;

namespace LansaNo.App.Game.Collision
{
    /// <summary>
    /// ジャンプポイント
    /// </summary>
    public class JumpPoint : MonoBehaviour
    {
        [SerializeField]
        private Vector3 _Power = Vector3.zero;
        
        private void Start()
        {
            IJumper jumper = null;
            
            this.OnTriggerEnterAsObservable()
                .Do(x =>
                {
                    // Do stores the jumper in the shared local, which Where and Subscribe then
                    // read. This works because each trigger event passes through the whole chain
                    // before the next one arrives.
                    jumper = x.GetComponent<IJumper>() ?? x.GetComponentInParent<IJumper>();
                })
                .Where(_ => jumper != null)
                .Subscribe(x =>
                {
                    jumper.Prepare(this.transform.position);
                    jumper.Jump(_Power);
                })
                ;
        }
    }
}
