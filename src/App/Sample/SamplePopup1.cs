/*
 * A UIBase popup that shows the score emitted by the _SampleUI object's IObservableScore
 * component, written as plain text into TextScore.
 */
using UnityEngine;
using LansaNo.Core.UI;
using LansaNo.Core;
using LansaNo.Ext;
using UnityEngine.UI;
using System;
using UniRx;

namespace LansaNo.App.Sample
{
    public class SamplePopup1 : UIBase
    {
        [SerializeField]
        GameObject _SampleUI;

        // Start is called before the first frame update
        void Start()
        {
            var textScore = _UI.FindEx("TextScore").GetText();
            // The Where filter drops score updates while _UI is inactive, so the text is only
            // refreshed while the popup is shown.
            _SampleUI.GetComponent<IObservableScore>().ScoreObservable().Where(_ => _UI.activeSelf).Subscribe(d =>
            {
                textScore.text = string.Format("{0}", d);
            });
        }
    }
}
