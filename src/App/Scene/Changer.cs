/*
 * Turns a button click into a scene change to _Name, passing _IsSingle and no parameter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using LansaNo.Core;
using LansaNo.App.Manager;
using LansaNo.Ext;

namespace LansaNo.App.Scene
{
  public class Changer : MonoBehaviour
  {
    [SerializeField] private string _Name = "";
    [SerializeField] private bool _IsSingle = false;

    private void Start()
    {
      // Clicks within ClickInterval seconds of an accepted one are dropped.
      gameObject.GetButton().OnClickAsObservable()
        .ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval))
        .Do(_ => SoundManager.Instance?.PlaySe(SoundManager.Se.Decide))
        .Subscribe(_ =>
        {
          Singleton<SceneManager>.Instance.Change(_Name, _IsSingle, null);
        });
    }
  }
}
