/*
 * Holds per-actor state that the sibling actor components read and observe. Awake caches the
 * Rigidbody, BoxCollider and Animator, and rebinds the Animator whenever a SkinChanger swaps the
 * model. Vitality, life status and action status are ReactiveProperty fields: subscribers get the
 * current value on subscribing and then each change to a different value. Plain properties such as
 * IsPlayable, IsStopMove and MoveSpeed are set and read by other components every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LansaNo.App.Game.Collision;
using UniRx;
using LansaNo.Core;
using LansaNo.App.Manager;

namespace LansaNo.App.Game.Actor
{
    public class Provider : MonoBehaviour
    {
        [SerializeField]
        private Identifier _Identifier = default;

        protected SkinChanger _SkinChanger;

        /// <summary>
        /// Components are fetched in Awake so they are ready before other components' Start methods
        /// read Rigid or Anim.
        /// </summary>
        protected virtual void Awake()
        {
            Rigid = GetComponent<Rigidbody>();
            Collider = GetComponent<BoxCollider>();
            Anim = GetComponentInChildren<UnityEngine.Animator>();
            _SkinChanger = GetComponent<SkinChanger>();
            
            if (_SkinChanger != null)
            {
                _SkinChanger.OnChangeObservable()
                    .Subscribe(_ =>
                    {
                        // The new skin's Animator is looked up under the Root joint; if there is
                        // no Root joint, Anim becomes null.
                        Anim = JointSetter.GetJoint(gameObject, JointName.Root)?.GetComponentInChildren<UnityEngine.Animator>(); 
                    });
            }
        }

        public Rigidbody Rigid
        {
            get;
            private set;
        }

        public UnityEngine.Collider Collider
        {
            get;
            private set;
        }

        public UnityEngine.Animator Anim
        {
            get;
            private set;
        }

        /// <summary>
        /// Starts false, and Mover does nothing until it is set.
        /// </summary>
        public bool IsPlayable
        {
            get;
            set;
        } = false;

        public float MoveSpeed
        {
            get;
            set;
        }

        public Identifier Identifier
        {
            get => _Identifier;
        }

        public bool IsHuman
        {
            get => _Identifier == Identifier.Human;
        }

        /// <summary>
        /// Mover checks MoveRange actions against this list.
        /// </summary>
        public List<UnityEngine.Collider> ContactTriggerColliders
        {
            get;
            set;
        } = new List<UnityEngine.Collider>();

        // ダメージストリーム
        private const int DefaultVitality = 1;
        public ReactiveProperty<int> _VitalityStream = new ReactiveProperty<int>(DefaultVitality);
        public IObservable<int> OnVitalityObservable => _VitalityStream;

        // 状態ストリーム
        protected ReactiveProperty<Status> _StatusStream = new ReactiveProperty<Status>();
        /// <summary>
        /// Setting the same status again does not notify subscribers, so Dead-triggered effects
        /// fire once per change into Dead.
        /// </summary>
        public void SetStatus(Status status) => _StatusStream.Value = status;
        public Status GetStatus => _StatusStream.Value;
        public IObservable<Status> OnStatusObservable => _StatusStream;

        // アクションストリーム
        protected ReactiveProperty<ActionStatus> _ActionStatusStream = new ReactiveProperty<ActionStatus>();
        public void SetActionStatus(ActionStatus status) => _ActionStatusStream.Value = status;
        public IObservable<ActionStatus> OnActionStatusObservable => _ActionStatusStream;
        public ActionStatus GetActionStatus => _ActionStatusStream.Value;

        public bool IsCaught => _StatusStream.Value == Status.Caught;

        public bool IsFine => _StatusStream.Value == Status.Fine;

        /// <summary>
        /// Collisions count only while Caught or Fine; any other status, such as Dead, excludes the
        /// actor.
        /// </summary>
        public bool IsValidCollision => IsCaught || IsFine;

        public bool IsAlive => _StatusStream.Value != Status.Dead;

        private const float InvincibleSec = 0.5f;

        public bool IsGrounded
        {
            get;
            set;
        }

        public bool IsDontChangeAction
        {
            get;
            set;
        }

        public bool IsStopMove
        {
            get;
            set;
        }

        protected Subject<Unit> _DummyStream = new Subject<Unit>();

        /// <summary>
        /// Without a SkinChanger this returns a subject that this class never signals, so callers
        /// can subscribe either way.
        /// </summary>
        public IObservable<Unit> OnChangedSkinObservable()
        {
            if (_SkinChanger == null)
            {
                return _DummyStream;
            }
            return _SkinChanger.OnChangeObservable();
        }

        /// <summary>
        /// Human, Mafia and Dog map to the small body attribute. Bear, Crocodile, Tiger and Gorilla
        /// map to medium. Any other identifier yields 0.
        /// </summary>
        public int BodySizeAttr()
        {
            switch (Identifier)
            {
                case Identifier.Human:
                case Identifier.Mafia:
                case Identifier.Dog:
                    return AttrUtil.Get(Attr.BodyS);                
                case Identifier.Bear:
                case Identifier.Crocodile:
                case Identifier.Tiger:
                case Identifier.Gorilla:
                    return AttrUtil.Get(Attr.BodyM);
                default:
                    return 0;
            }
        }
    }
}
