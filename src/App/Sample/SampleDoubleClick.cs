/*
 * Logs a message when a component on this GameObject reports a double-click down or up; each event
 * source is looked up by its interface and skipped if absent.
 */
using UnityEngine;
using UniRx;
using LansaNo.Touch;

namespace LansaNo.App.Sample
{
    public class SampleDoubleClick : MonoBehaviour
    {
        void Start()
        {

            {
                var observable = GetComponent<IObservableDoubleClickDown> ();
                if (observable != null)
                    observable.OnDoubleClickDown ()
                        .Subscribe (pos => Debug.Log ("OnDoubleClickDown"));
            }

            {
                var observable = GetComponent<IObservableDoubleClickUp> ();
                // Returning here leaves the down subscription above in place.
                if (observable == null)
                    return;
                observable.OnDoubleClickUp ()
                    .Subscribe (pos => Debug.Log ("OnDoubleClickUp"));
            }
        }

        void Update()
        {

        }
    }
}
