/*
 * Breaks a cannon on its first explosion hit, then fades it out and removes it. One frame after
 * the break event, the firing Cannon component is disabled, the intact board is swapped for the
 * broken one, an effect spawns and the "Breaking" animation starts. After _FadeoutDelaySec, all
 * mesh renderers under the animator share a cloned transparent material whose alpha tweens from 1
 * to 0 over _FadeoutSec. At the end the cannon rigidbody's object is destroyed.
 */
namespace LansaNo.App.Game.Gimmick
{
    using System;
    using System.Linq;
    using UnityEngine;
    using UniRx;
    
    public class BreakCannon : BreakBase
    {
        #region Members
     
        [SerializeField]
        private Rigidbody _RigidCannon = null;
        [SerializeField]
        private Animator _Anim = null;
        [SerializeField]
        private GameObject _Board = null;
        [SerializeField]
        private Cannon _Cannon = null;
        [SerializeField]
        private GameObject _BreakBoad = null;
        [SerializeField]
        private Material _MatTransparent = null;
        [SerializeField]
        private float _FadeoutDelaySec = 1f;
        [SerializeField]
        private float _FadeoutSec = 1f;

        #endregion

        #region Methods

        private void Start()
        {
            // The broken board stays hidden until the break event turns it on.
            _BreakBoad.SetActive(false);
            _BreakStream
                .Take(1)
                .DelayFrame(1)
                .Subscribe(x =>
                {
                    // Cannon checks its own enabled flag every frame, so this stops further shots.
                    _Cannon.enabled = false;
                    _BreakBoad.SetActive(true);
                    _Board.SetActive(false);
                    CreateEffect(_PrefabEffect, _RigidCannon.transform, x);
                    _Anim.SetTrigger("Breaking");

                    // AddTo ties the delayed fade to this object, so the fade is dropped if this
                    // object is destroyed before the delay ends.
                    Observable.ReturnUnit()
                        .Delay(TimeSpan.FromSeconds(_FadeoutDelaySec))
                        .Subscribe(_ =>
                        {
                            // Cloned so the alpha tween changes only this cannon and not the
                            // shared material asset.
                            var mat = Instantiate(this._MatTransparent);
                            
                            _Anim.GetComponentsInChildren<MeshRenderer>().ToList().ForEach(y =>
                            {
                                y.material = mat;
                            } );
                            
                            // Color is a value type, so the copy's alpha is changed and reassigned
                            // to the material on each update.
                            var color = mat.color;
                            
                            LeanTween
                                .value(this.gameObject, 1f, 0f, this._FadeoutSec)
                                .setOnUpdate((b) =>
                                {
                                    color.a = b;
                                    mat.color = color;

                                })
                                .setOnComplete(() =>
                                {
                                    Destroy(_RigidCannon.gameObject);
                                })
                                ;
                        })
                        .AddTo(this);
                });
        }
       
        #endregion
    }
}
