/*
 * Spawns visual effects for an actor from two streams. When the game status becomes Complete and
 * the actor is human, a spray effect plays at the world origin. When the actor's own status turns
 * Dead, a blood effect plays at its blood joint and is parented to that joint.
 */
using UnityEngine;
using LansaNo.Core;
using LansaNo.App.Manager;
using UniRx;
using System.Linq;

namespace LansaNo.App.Game.Actor
{
    public class Effector : MonoBehaviour
    {
        private void Start()
        {
            var prov = GetComponent<Provider>();

            // 身バレ噴射
            GameController.Instance.OnStatusObservable()
                .Where(_ => prov.IsHuman)
                .Where(x => x == GameStatus.Complete)
                .Subscribe(_ =>
                {
                    EffectManager.Instance.Activate(EffectType.Spray, Vector3.zero, default(Quaternion), null);
                });
            
            // 死亡ブラッド
            prov.OnStatusObservable
                .Where(x => x == Status.Dead)
                .Subscribe(_ => {
                    // Falls back to the actor's own transform when no child JointSetter is tagged
                    // Blood, so the effect still gets a position and a parent.
                    var joint = JointSetter.GetJoint(gameObject, JointName.Blood)?.transform ?? transform;
                    var pos = joint.position;
                    // Turns the effect 180 degrees around Y when the actor stands at positive X,
                    // and 0 otherwise; for example, x = 1.5 gives 180.
                    var rot = Quaternion.Euler(0, transform.position.x > 0 ? 180 : 0, 0);

                    if (prov.Identifier == Identifier.Human)
                    {
                        // Human actors get their blood raised half a unit above the joint.
                        pos += Vector3.up * 0.5f;
                    }

                    EffectManager.Instance.Activate(EffectType.DeadBlood, pos, rot, joint);
                });
        }
    }
}
