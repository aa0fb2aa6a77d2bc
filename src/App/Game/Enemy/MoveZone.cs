/*
 * On each hit from the base stream, gives the actor a patrol Move action between the left and
 * right edges of this object's box collider, at the center's height and depth, with x.Coll as the
 * bounding collider.
 */
using UniRx;
using UnityEngine;
using LansaNo.App.Game.Actor;
using LansaNo.App.Game.Gimmick;

namespace LansaNo.App.Game.Enemy
{
    public class MoveZone : MoveBase
    {
        protected override void Start()
        {
            base.Start();

            _HitStream.Subscribe(x =>
            {
                BoxCollider coll = GetComponent<BoxCollider>();
                Vector3 pos = transform.position + coll.center;
                // Center and half-width are added in world axes, without rotation or scale. For
                // example, a position x of 2 and a size.x of 4 give ends at x 0 and 4.
                float xWidth = coll.size.x * 0.5f;

                x.Act.SetAction(new ActionData
                {
                    ActionType = ActionType.Move,
                    Point1   = pos + new Vector3(-xWidth, 0.0f, 0.0f),
                    Point2   = pos + new Vector3(xWidth, 0.0f, 0.0f),
                    Collider = x.Coll
                });
            });
        }
    }
}
