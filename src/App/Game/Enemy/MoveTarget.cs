/*
 * On each hit from the base stream, gives the hitting actor a MoveTarget action aimed at _Target's
 * position as read at that moment. In the editor, it also draws that target as a small red sphere.
 */
using UniRx;
using UnityEngine;
using LansaNo.App.Game.Actor;
using LansaNo.App.Game.Gimmick;

namespace LansaNo.App.Game.Enemy
{
    public class MoveTarget : MoveBase
    {
        [SerializeField]
        private Transform _Target = null;

        protected override void Start()
        {
            base.Start();

            // The position is copied into the action, so moving _Target afterwards does not
            // redirect an actor that already received it.
            _HitStream.Subscribe(x =>
            {
                x.Act.SetAction(new ActionData
                {
                    ActionType = ActionType.MoveTarget,
                    Point1 = _Target.position
                });
            });
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(_Target.position, 0.05f);
        }
    }
}
