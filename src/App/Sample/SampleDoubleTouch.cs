/*
 * Logs a message when a component on this GameObject reports a double-touch down or up; each event
 * source is looked up by its interface and skipped if absent.
 */
using UnityEngine;
using UniRx;
using LansaNo.Touch;

namespace LansaNo.App.Sample
{
    public class SampleDoubleTouch : MonoBehaviour
    {
        void Start()
        {

            {
                var observable = GetComponent<IObservableDoubleTouchDown> ();
                if (observable != null)
                    observable.OnDoubleTouchDown ()
                        .Subscribe (pos => Debug.Log ("OnDoubleTouchDown"));
            }

            {
                var observable = GetComponent<IObservableDoubleTouchUp> ();
                // Returning here leaves the down subscription above in place.
                if (observable == null)
                    return;
                observable.OnDoubleTouchUp ()
                    .Subscribe (pos => Debug.Log ("OnDoubleTouchUp"));
            }
        }

        void Update()
        {

        }
    }
}
