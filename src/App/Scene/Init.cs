/*
 * Startup scene that turns off multi-touch, then loads build index 1 only when
 * SignatureVerify.IsCorrect accepts Config.SignatureMd5.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
using LansaNo.Core;
using LansaNo.Utility;

namespace LansaNo.App.Scene
{
  public class Init : MonoBehaviour
  {
    private void Awake()
    {
      Input.multiTouchEnabled = false;
    }

    private void Start()
    {
      if (!SignatureVerify.IsCorrect(Config.SignatureMd5))
      {
        Debug.Log("@@@@@@@@@@@@@@@@@ SignatureVerify Is NOT Correct");
        // On failure the app stays in this scene with only a log.
        return;
      }
      SceneManager.LoadScene(1);
    }

    private void SetupSdk()
    {
      GAUtility.Initialize();
    }
  }
}
