/*
 * Makes this sprite draggable from whatever touch observables sit on the same GameObject, each
 * subscription being made only if its component is found. Drag start records where the pointer
 * grabbed the object, each drag event moves it so that grip point stays under the pointer and
 * lifts it above its neighbours, and drag end puts its layer and sorting order back one frame
 * later. The original layer, sorting order and grab offset are locals shared by the closures, so
 * they live as long as the subscriptions do. Touch down and up are only logged.
 */
using UnityEngine;
using UniRx;
using System;
using LansaNo.Touch;
using LansaNo.Ext;

namespace LansaNo.App.Sample
{
    public class SampleDrag : MonoBehaviour
    {
        void Start()
        {
            var render = gameObject.GetSpriteRenderer();
            // Captured once in Start so that drag end can put back exactly what the object had
            // before any drag.
            var layerDef = gameObject.layer;
            var layerIgnore = LayerMask.NameToLayer("Ignore Raycast");
            var sorting = render.sortingOrder;

            // Shared by the start and drag closures; a drag with no preceding start uses zero and
            // snaps the object's pivot to the pointer.
            Vector3 offset = Vector3.zero;

            var startObservable = this.GetComponent<IObservableDragStart>();
            if (null != startObservable)
            {
                startObservable.OnDragStart().Subscribe(pos =>
                {
                    // Grabbing at (3,2) an object sitting at (1,1) gives offset (2,1); a later
                    // drag to (5,5) then places it at (3,4).
                    offset = pos - transform.position;
                });
            }

            var dragObservable = this.GetComponent<IObservableDrag>();
            if (null != dragObservable)
            {
                dragObservable.OnDrag().Subscribe(pos =>
                {
                    transform.position = pos - offset;
                    // Unity's default physics raycast mask leaves out the Ignore Raycast layer, so
                    // while dragged the object is skipped by such raycasts.
                    this.gameObject.layer = layerIgnore;
                    render.sortingOrder = sorting + 1;
                });
            }

            var finishObservable = this.GetComponent<IObservableDragEnd>();
            if (null != finishObservable)
            {
                finishObservable.OnDragEnd().Subscribe(pos =>
                {
                    Debug.Log("OnDragEnd " + gameObject.name);
                    // Restoring on the next frame rather than at once keeps the drag-time layer
                    // and order for the rest of the frame in which the drag ended.
                    Observable.NextFrame().Subscribe(_ =>
                    {
                        this.gameObject.layer = layerDef;
                        render.sortingOrder = sorting;
                    });
                });
            }

            var downObservable = this.GetComponent<IObservableTouchDown>();
            if (null != downObservable)
            {
                downObservable.OnTouchDown().Subscribe(pos =>
                {
                    Debug.Log("OnTouchDown " + gameObject.name);
                });
            }

            var upObservable = this.GetComponent<IObservableTouchUp>();
            if (null != upObservable)
            {
                upObservable.OnTouchUp().Subscribe(pos =>
                {
                    Debug.Log("OnTouchUp " + gameObject.name);
                });
            }

        }

        void Update()
        {

        }
    }
}
