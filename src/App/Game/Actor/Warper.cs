/*
 * Runs a scripted warp for an actor. Start queues a MoveRange action that walks to the entry
 * point. On arrival, a chain of LeanTween moves carries the actor along the entry path and then
 * the exit path before handing it back to normal movement.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LansaNo.App.Game.Actor
{
    /// <summary>
    /// The entry path runs from EnterS to EnterE and the exit path from ExitS to ExitE. Collider is
    /// the trigger area the actor must stay inside while walking to EnterS.
    /// </summary>
    public class WarpParam
    {
        public Vector3 EnterS;
        public Vector3 EnterE;
        public Vector3 ExitS;
        public Vector3 ExitE;
        public UnityEngine.Collider Collider;
    }

    public class Warper : MonoBehaviour, IWarp
    {
        void IWarp.Start(WarpParam param)
        {
            var act = GetComponent<IAction>();
            var prov = GetComponent<Provider>();
            act.SetAction(new ActionData()
            {
                ActionType = ActionType.MoveRange,
                TargetPos = param.EnterS,
                Collider = param.Collider,
                OnFinished = () => {
                    // Switching to Warp stops Mover steering and clears queued actions. The actor
                    // then turns to 180 degrees and settles on EnterS over half a second.
                    prov.MoveSpeed = 0;
                    prov.SetActionStatus(ActionStatus.Warp);
                    LeanTween.rotate(this.gameObject, new Vector3(0, 180, 0), 0.5f);
                    LeanTween.move(this.gameObject, param.EnterS, 0.5f).setOnComplete(() => {
                        // Physics and collision stay off during the tweened path so gravity and
                        // contacts don't push the body.
                        prov.Rigid.isKinematic = true;
                        prov.Collider.enabled = false;
                        LeanTween.move(this.gameObject, param.EnterE, 1.0f).setOnComplete(() => {
                            // Jumps straight from the entry end to the exit start. At ExitE,
                            // physics and collision come back on and the action status returns to
                            // Move.
                            transform.position = param.ExitS;
                            LeanTween.move(this.gameObject, param.ExitE, 1.0f).setOnComplete(() => {
                                prov.Rigid.isKinematic = false;
                                prov.Collider.enabled = true;
                                prov.SetActionStatus(ActionStatus.Move);
                            });
                        }
                        );
                    }
                    );
                }
            });
        }
    }
}
