/*
 * Hides this object the first time the ICut on _Rope reports a cut; the subscription ends with
 * this component.
 */
using UnityEngine;
using UniRx;

namespace LansaNo.App.Game.Rope
{
    public class CutDisable : MonoBehaviour
    {
        [SerializeField]
        private GameObject _Rope;

        private void Start()
        {
            _Rope.GetComponent<ICut>().OnCutObservable()
                .Take(1)
                .Subscribe(_ => gameObject.SetActive(false))
                .AddTo(this);
        }
    }
}
