/*
 * Switches off every child collider when the object wakes and turns them back on one frame later,
 * unless the object is destroyed first.
 */
using UnityEngine;
using UniRx;
using System.Linq;

namespace LansaNo.App.Game.Gimmick
{
    public class MoveBase : ActionBase
    {
        void Awake()
        {
            var colliders = GetComponentsInChildren<Collider>().ToList();
            colliders.ForEach(x => x.enabled = false);
            Observable.ReturnUnit().DelayFrame(1).Subscribe(_ =>
                colliders.ForEach(x => x.enabled = true))
                .AddTo(this)
                ;
        }
    }
}
