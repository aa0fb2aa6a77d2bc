/*
 * When an IJumper enters the child rigidbody's trigger, matches the target attributes, and is not
 * already queued, it is added to _Jumpers and the mesh squashes. When the squash tween completes,
 * the jumper is launched with a power chosen from its facing, and the mesh springs back. A
 * footstep hit instead breaks the pad: the root is swapped for the break object, its animation
 * plays, and every queued jumper is cancelled. _Jumpers ties both paths together, because only
 * entries still listed when the tween completes are launched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using LansaNo.App.Game.Actor;
using Animator = UnityEngine.Animator;

namespace LansaNo.App.Game.Collision
{
    /// <summary>
    /// ジャンパー
    /// </summary>
    public class Jumper : MonoBehaviour, IHit
    {
        [Serializable]
        private class WayData
        {
            public Vector3 Dir;
            public Vector3 Power;
        }

        [SerializeField]
        private Vector3 _Power = Vector3.zero;
        [SerializeField]
        private List<WayData> _WayDatas = null;
        [SerializeField]
        private GameObject _Mesh = null;
        [SerializeField]
        private GameObject _Root = null;
        [SerializeField]
        private GameObject _Break = null;

        [SerializeField]
        private Attr[] _TargetAttrs;
        [SerializeField]
        private Attr[] _ResistanceAttrs;

        // 登録中のジャンプ対象
        private List<IJumper> _Jumpers = new List<IJumper>();
        
        private void Start()
        {
            Rigidbody rb = GetComponentInChildren<Rigidbody>();
            rb.centerOfMass = Vector3.down * 0.5f;
        
            // The target mask is computed once, so later changes to _TargetAttrs have no effect.
            int targetAttr = AttrUtil.Get(_TargetAttrs);

            IJumper jumper = null;
            bool    isAnim = false;
            
            // Unlike JumpPoint, only the entering collider itself is searched for an IJumper, not
            // its parents.
            rb?.OnTriggerEnterAsObservable()
              .Do(x => jumper = x.GetComponent<IJumper>())
              .Where(_ => jumper != null)
              .Where(x => AttrUtil.Check(targetAttr, jumper.Attr()))
              .Where(_ => !_Jumpers.Any(x => x == jumper))
              .Subscribe(x =>
               {                    
                   // アニメ中であれば止める
                   if (isAnim)
                   {
                       // isAnim is cleared before cancelling. The completion callback that
                       // cancel(..., true) runs then launches the earlier jumper at once, without
                       // starting a spring-back tween.
                       isAnim = false;
                       LeanTween.cancel(_Mesh, true);
                   }

                   // プレイヤーの向きを取る
                   Vector3 power = _Power;
                   if (_WayDatas.Count > 0)
                   {
                       // Takes the first entry whose Dir is within about 60 degrees of the
                       // entrant's forward (dot > 0.5 for unit vectors). With forward (1,0,0), a
                       // Dir of (1,0,0) scores 1 and matches, while (0,0,1) scores 0 and does not.
                       // With no match, _Power stays.
                       WayData data = _WayDatas.FirstOrDefault(y => Vector3.Dot(x.transform.forward, y.Dir) > 0.5f);
                       if (data != null)
                       {
                           power = data.Power;
                       }
                   }

                   // ジャンプさせる対象をローカル変数に格納
                   IJumper tmp = jumper;
                   tmp.Prepare(null);
                   
                   // アニメ登録
                   isAnim = true;
                   _Jumpers.Add(jumper);
                   LeanTween.scaleY(_Mesh, 0.3f, 0.1f)
                            .setOnComplete(() =>
                             {
                                 // アニメ完了後に落とせる対象がいるならば飛ばす
                                 if (_Jumpers.Any(y => y == tmp))
                                 {
                                     tmp.Jump(power);
                                     _Jumpers.Remove(tmp);
                                 }
                                 
                                 // The spring-back runs only if no newer entry has cancelled this
                                 // animation.
                                 if (isAnim)
                                 {
                                     LeanTween.scaleY(_Mesh, 1.0f, 1.0f)
                                              .setEaseOutElastic()
                                              .setOnComplete(() => isAnim = false);
                                 }
                             })
                         ;
               });
        }


        void IHit.OnHit(HitParam param)
        {
            // Only Footstep hits whose mask includes the Footstep attribute can break the pad.
            if (param.Type != DamageType.Footstep) return;
            if (!AttrUtil.Check(param.Attr, AttrUtil.Get(Attr.Footstep))) return;
            // Any resistance bit in the attacker's mask makes the pad immune; an empty resistance
            // list skips this test.
            if (_ResistanceAttrs.Length > 0)
            {
                int resistanceAttr = AttrUtil.Get(_ResistanceAttrs);
                if (AttrUtil.Check(param.Attr, resistanceAttr)) return;
            }
            
            // 設定を消す
            _Root.SetActive(false);
            _Break.SetActive(true);
            _Break.GetComponent<Animator>().SetTrigger("Action");

            // Each queued jumper is cancelled, and the list is cleared so that pending tween
            // callbacks find nothing to launch.
            _Jumpers.ForEach(x => x.Cancel());
            _Jumpers.Clear();
        }
    }
}
