/*
 * Watches trigger entries on one object and passes each entry that carries an IAction to
 * subclasses as a HitData on _HitStream. Start picks the object to watch, subscribes to its
 * trigger events, and fills in the provider, action and collider for each hit.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System.Linq;
using System;
using LansaNo.App.Game.Actor;
using LansaNo.App.Game.Collision;
using Collider = UnityEngine.Collider;

namespace LansaNo.App.Game.Gimmick
{
    public class ActionBase : MonoBehaviour
    {
        protected struct HitData
        {
            public Provider Prov { get; set; }
            public IAction Act { get; set; }
            public Collider Coll { get; set; }
        }

        [SerializeField]
        protected Collider _Collider;

        protected HitParam _Param;

        protected Subject<HitData> _HitStream = new Subject<HitData>();

        protected virtual void Start()
        {
            // Only _Collider can point at another object; the Rigidbody and Actor.Collider checks
            // find components on this object, so every fallback resolves to gameObject.
            GameObject go = null;
            if (_Collider != null) go = _Collider.gameObject;
            if (go == null && GetComponent<Rigidbody>() != null) go = GetComponent<Rigidbody>().gameObject;
            if (go == null && GetComponent<Actor.Collider>() != null) go = GetComponent<Actor.Collider>().gameObject;
            if (go == null) go = gameObject;

            // act is shared by the Do, Where and Subscribe steps below, so each entry overwrites
            // it before it is checked and read.
            IAction act = null;
            go.OnTriggerEnterAsObservable()
                .Do(x => {
                    // Looks on the entering collider's object first, then up its parents; entries
                    // with no IAction stop at the Where.
                    act = x.GetComponent<IAction>() ?? x.GetComponentInParent<IAction>();
                })
                .Where(_ => act != null)
                .Subscribe(x =>
                {
                    _HitStream.OnNext(new HitData()
                    {
                        Prov = x.GetComponentInParent<Provider>(),
                        Act = act,
                        Coll = _Collider != null ? _Collider : go.GetComponentInChildren<Collider>()//x as Collider is not able because x is child object's.
                    });
                });
        }
    }
}
