/*
 * Breaks a board on its first explosion hit. One frame after the event, the object is destroyed
 * and two effects are spawned: the main one at the board, and a needle one at a child whose name
 * contains "NeedleBreak", falling back to the board itself.
 */
namespace LansaNo.App.Game.Gimmick
{
    using System.Linq;
    using UnityEngine;
    using UniRx;

    public class BreakBoard : BreakBase
    {
        #region Members
     
        /// <summary> 破壊時のエフェクト(針) </summary>
        [SerializeField]
        protected GameObject _PrefabEffectNeedle = null;
        
        #endregion

        #region Methods

        private void Start()
        {
            _BreakStream
                .Take(1)
                .DelayFrame(1)
                .Subscribe(x =>
                {
                    // Destroy takes effect only after the current frame, so the transforms used by
                    // the effects below are still readable.
                    Destroy(this.gameObject);
                    CreateEffect(_PrefabEffect, this.transform, x);
                    // 針の名前は "NeedleBreak"
                    CreateEffect(_PrefabEffectNeedle, this.GetComponentsInChildren<Transform>().FirstOrDefault(y => y.name.IndexOf("NeedleBreak") >= 0) ?? this.transform, x);
                });
        }
       
        #endregion
    }
}
