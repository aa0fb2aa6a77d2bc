/*
 * Moves this sprite to the screen edge in the swipe direction, using whichever swipe observables
 * are found on the same GameObject. It stops inside the camera view by half its size. Each swipe
 * first cancels any running LeanTween on the object, so a new swipe takes over from a
 * half-finished one instead of fighting it. Bounds come from the main camera's view and the
 * sprite's size, both read once in Start.
 */
using UnityEngine;
using LansaNo.Touch;
using UniRx;

namespace LansaNo.App.Sample
{
    public class SampleSwipe : MonoBehaviour
    {
        void Start()
        {
            // The viewport corners (1,1) and (0,0) become the world-space top-right and
            // bottom-left of the main camera's view.
            var maxPos = Camera.main.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 0.0f));
            var minPos = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f));

            // Half of the sprite's bounds size, so that a target of edge minus half puts the
            // sprite's edge, not its centre, on the screen edge.
            var size = GetComponent<SpriteRenderer>().bounds.size * 0.5f;

            var upObservable = this.GetComponent<IObservableSwipeUp>();
            if (null != upObservable)
            {
                upObservable.OnSwipeUp().Subscribe(_ =>
                {
                    LeanTween.cancel(gameObject);
                    // With a view top of y = 5 and a sprite 2 units tall, the target is 5 − 1 = 4,
                    // reached over 0.5 s.
                    LeanTween.moveY(gameObject, maxPos.y - size.y, 0.5f);
                });
            }

            var downObservable = this.GetComponent<IObservableSwipeDown>();
            if (null != downObservable)
            {
                downObservable.OnSwipeDown().Subscribe(_ =>
                {
                    LeanTween.cancel(gameObject);
                    LeanTween.moveY(gameObject, minPos.y + size.y, 0.5f);
                });
            }

            var rightObservable = this.GetComponent<IObservableSwipeRight>();
            if (null != rightObservable)
            {
                rightObservable.OnSwipeRight().Subscribe(_ =>
                {
                    LeanTween.cancel(gameObject);
                    LeanTween.moveX(gameObject, maxPos.x - size.x, 0.5f);
                });
            }

            var leftObservable = this.GetComponent<IObservableSwipeLeft>();
            if (null != leftObservable)
            {
                leftObservable.OnSwipeLeft().Subscribe(_ =>
                {
                    LeanTween.cancel(gameObject);
                    LeanTween.moveX(gameObject, minPos.x + size.x, 0.5f);
                });
            }
        }

        void Update()
        {
        
        }
    }
}
