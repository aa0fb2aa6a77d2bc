/*
 * Base for scene roots that register with SceneManager under the scene's name and react to its
 * event stream. Awake wires the handlers. PreLoad blocks input in every scene, and Loaded fades
 * this scene in above the others. On Showed, the shown scene restores its camera depth and input
 * while other scenes deactivate their children. On Hide, the other scenes fade out and the target
 * restores its children. Init runs after all subscriptions exist, and the registration is removed
 * on destroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;
using LansaNo.Core;
using LansaNo.App.Manager;

namespace LansaNo.App.Scene
{
  public class Base : MonoBehaviour
  {
    protected const float FadeSec = 0.5f;

    protected object _Param = null;
    protected IObservable<SceneParam> _Stream = null;
    private List<GameObject> _ActiveObjects = new List<GameObject>();

    private void Awake()
    {
      var name = gameObject.scene.name;
      var scene = Singleton<SceneManager>.Instance;
      var canvas = GetComponentInChildren<Canvas>();
      var cg = canvas?.GetComponent<CanvasGroup>();
      var es = GetComponentInChildren<EventSystem>();
      var camera = GetComponentInChildren<Camera>();
      // A Camera child is required; the depth saved here is restored on Showed after Loaded or
      // Hide raised it to the event's priority.
      var defaultDepth = camera.depth;

      _Stream = scene.Add(name);
      // No name filter, so every registered scene turns off input at PreLoad.
      _Stream.Where(x => x.Event == SceneEvent.PreLoad)
        .Where(_ => es)
        .Subscribe(_ =>
        {
          es.enabled = false;
        })
        .AddTo(this);
      _Stream.Where(x => x.Event == SceneEvent.Loaded)
        .Where(x => x.Name.Equals(name))
        .Subscribe(x =>
        {
          camera.depth = x.Priority;
          if (es) es.enabled = false;
          _Param = x.Param;
          if (cg)
          {
            cg.alpha = 0f;
            // The callback waits for the fade to end; without a CanvasGroup it fires at once so it
            // still runs.
            LeanTween.alphaCanvas(cg, 1f, FadeSec).setOnComplete(()=>
               {
                 x.CallbackAnim?.Invoke();
               });
          }
          else
          {
            x.CallbackAnim?.Invoke();
          }
          GetComponentsInChildren<SpriteRenderer>().ToList()
            .ForEach(y => LeanTween.alpha(y.gameObject, 1f, FadeSec));
        })
        .AddTo(this);
      _Stream.Where(x => x.Event == SceneEvent.Showed)
        .Where(x => x.Name.Equals(name))
        .Subscribe(x =>
        {
          camera.depth = defaultDepth;
          if (es) es.enabled = true;
        })
        .AddTo(this);
      _Stream.Where(x => x.Event == SceneEvent.Showed)
        .Where(x => !x.Name.Equals(name))
        .Subscribe(x =>
        {
          // Another scene has finished showing, so this one hides its active children until it is
          // the target of a Hide.
          SetActiveChild(false);
        })
        .AddTo(this);
      // Only a scene that still has input, or has none at all, reacts, so one already covered is
      // not faded twice.
      _Stream.Where(x => x.Event == SceneEvent.Hide)
        .Where(x => !x.Name.Equals(name))
        .Where(_ => !es || es.enabled)
        .Subscribe(x =>
        {
          camera.depth = x.Priority;
          if (es) es.enabled = false;
          if (cg)
          {
            LeanTween.alphaCanvas(cg, 0f, FadeSec).setOnComplete(()=>
              {
                x.CallbackAnim?.Invoke();
              });
          }
          else
          {
            x.CallbackAnim?.Invoke();
          }
          GetComponentsInChildren<SpriteRenderer>().ToList()
            .ForEach(y => LeanTween.alpha(y.gameObject, 0, FadeSec));
        })
        .AddTo(this);
      _Stream.Where(x => x.Event == SceneEvent.Hide)
        .Where(x => x.Name.Equals(name))
        .Subscribe(x =>
        {
          _Param = x.Param;
          SetActiveChild(true);
        })
        .AddTo(this);
      _Stream.Where(x => x.Event == SceneEvent.Hidden)
        .Where(x => x.Name.Equals(name))
        .Subscribe(_ => { if (es) es.enabled = true; })
        .AddTo(this);
      // 破棄
      this.OnDestroyAsObservable().Subscribe(_ => scene.Remove(name));

      // Runs last, so subclasses can rely on _Stream and every handler already being in place.
      Init();
    }

    protected virtual void Init() { }

    /// <summary>
    /// Deactivating records only direct children that were active, so reactivating restores exactly
    /// those, leaves children that were already off alone, and then clears the list.
    /// </summary>
    private void SetActiveChild(bool active)
    {
      if (active)
      {
        _ActiveObjects.ForEach(x => x.SetActive(true));
        _ActiveObjects.Clear();
      }
      else
      {
        foreach (Transform t in this.gameObject.transform)
        {
          if (t.gameObject.activeSelf)
          {
            _ActiveObjects.Add(t.gameObject);
          }
        }
        _ActiveObjects.ForEach(x => x.SetActive(false));
      }
    }

    protected void PlaySe()
    {
      SoundManager.Instance?.PlaySe(SoundManager.Se.Decide);
    }
  }
}
