/*
 * Cuts ropes with pointer drags. While the game is playable, drag-start and drag positions are
 * merged into one stream. Each pair of consecutive positions defines a thin box over that segment,
 * and every Rope-layer collider inside it gets OnHit. Drag end clears both positions so the next
 * stroke starts fresh.
 */
using System;
using UnityEngine;
using LansaNo.App.Game.Collision;
using LansaNo.Touch;
using UniRx;
using LansaNo.App.Manager;
using LansaNo.Core;
using System.Linq;

namespace LansaNo.App.Game.Rope
{
    // Dragで縄を切る
    public class Cutter : MonoBehaviour
    {
        [SerializeField]
        private GameObject _Trail;

        private void Start()
        {
            Vector3? pos = null;
            Vector3? oldPos = null;

            // 始点と終点の角度から判定枠設定
            // 視点とZの角度から判定枠の角度設定
            // 判定枠にヒットしたらヒットイベントを通知する

            var trail = GetComponentInChildren<TrailRenderer>();
            var param = new HitParam();
            var mask = Layer.Mask("Rope");

            var game = Singleton<GameController>.Instance;

            // ドラッグ開始
            this.GetComponent<IObservableDragStart>().OnDragStart()
            // ドラッグ移動
            .Merge(this.GetComponent<IObservableDrag>().OnDrag())
            .Where(_ => game.IsPlayable)
            .Subscribe(x => 
            {
                // True only for the first point of a stroke, because drag end resets pos to null.
                var clearTrail = pos == null;
                if(pos != null){ oldPos = pos; }
                pos = x;

                _Trail.transform.position = x;

                if(pos != null && oldPos != null)
                {
                    // The box sits at the segment midpoint, flattened to z = 0; e.g. a drag from
                    // (0,0) to (2,0) gives centre (1,0,0), half-length 1, yaw 0.
                    var center = (pos.Value + oldPos.Value) * 0.5f;
                    center.z = 0f;
                    var delta = pos.Value - oldPos.Value;
                    var yaw = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
                    var viewer = (x - Camera.main.transform.position).normalized;
                    // The rotation about Y follows the camera-to-pointer direction, so the box's
                    // 2-unit half-depth runs along the view ray.
                    var pitch = Mathf.Atan2(viewer.x, viewer.z) * Mathf.Rad2Deg;
                    var halfSize = new Vector3(delta.magnitude * 0.5f, 0.01f, 2f);
                    var hitColliders = Physics.OverlapBox(center, halfSize, Quaternion.Euler(0, pitch, yaw), mask);
                    if(hitColliders.Length != 0)
                    {
                        hitColliders
                            .Select(y => y.GetComponent<IHit>())
                            .ToList()
                            ?.ForEach(y => y.OnHit(param));
                    }
                }

                // Clearing on a stroke's first point keeps the trail from drawing a line back to
                // where the previous stroke ended.
                if(clearTrail)
                {   
                    trail.Clear();
                }
            });

            // 終了（ボタンを離したとき）
            this.GetComponent<IObservableDragEnd>().OnDragEnd()
                .Subscribe(x =>
                {
                    oldPos = null;
                    pos = null;
                });
        }
    }
}
