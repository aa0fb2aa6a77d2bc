/*
 * Swaps the actor's visual model to match the equipped avatar skin number in save data. Each swap
 * is then announced through OnChangeObservable, so Provider and SkinController can rebind to the
 * new Animator.
 */
using System;
using UnityEngine;
using System.Linq;
using LansaNo.Core;
using LansaNo.App.Manager;
using LansaNo.Data;
using UniRx;
using LansaNo.Ext;

namespace LansaNo.App.Game.Actor
{
    public class SkinChanger : MonoBehaviour
    {
        [SerializeField]
        private DataAvatar _DataAvatar = default;

        private void Start()
        {
            var game = GameController.Instance;
            bool isValid = false;
            game.OnStatusObservable()
                .Subscribe(x => isValid = x <= GameStatus.Auto);

            // ObserveEveryValueChanged checks the value each frame and emits the current number
            // first, so the starting skin is built right away. An unknown number leaves the model
            // unchanged.
            SaveManager.Instance.Game.ObserveEveryValueChanged(x => x.AvatarSkin.EquipNo)
                .Subscribe(x =>
                {
                    var skin = _DataAvatar.Skins.FirstOrDefault(y => y.No == x);
                    if (skin == null) return;

                    // The old model is found through its Root joint and destroyed at once, so the
                    // Root joint lookups made in reaction to the change notification cannot return
                    // the old model.
                    DestroyImmediate(JointSetter.GetJoint(gameObject, JointName.Root));

                    var gObj = Instantiate(skin.Prefab, transform);
                    gObj.SetLayer(Layer.Number("Human"));
                    _Stream.OnNext(Unit.Default);
                })
                .AddTo(this);
        }

        private Subject<Unit> _Stream = new Subject<Unit>();
        
        public IObservable<Unit> OnChangeObservable()
        {
            return _Stream;
        }
    }
}
