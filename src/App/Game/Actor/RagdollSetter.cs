/*
 * Deactivates a configured list of objects when the actor dies while in one chosen action status.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace LansaNo.App.Game.Actor
{
    public class RagdollSetter : MonoBehaviour
    {
        [SerializeField]
        private ActionStatus _Status = default;
        
        [SerializeField]
        private List<GameObject> _DisableJoints = default;
        private void Start()
        {
            var prov = GetComponent<Provider>();

            // Take(1) makes this one-shot: the first death in the matching action state hides the
            // objects and ends the subscription. A death in any other action state is filtered out
            // before Take and does not use it up.
            prov.OnStatusObservable
                .Where(x => x == Status.Dead)
                .Where(_ => prov.GetActionStatus == _Status)
                .Take(1)
                .Subscribe(_ =>
                {
                    _DisableJoints.ForEach(x => x.SetActive(false));
                });
        }
    }
}
