using UnityEngine;
using UnityEngine.UI;

namespace LansaNo.App.Presenter
{
    /// <summary>
    /// Runs the exit confirmation panel: the back key opens it or a platform exit dialog, Yes
    /// quits, and No hides it and resumes the game.
    /// </summary>
    public class Exit : MonoBehaviour
    {
        [SerializeField] private Button _BtnYes;
        [SerializeField] private Button _BtnNo;
        private float DELAY_FOR_BACK_KEY = 1f;

        [SerializeField] GameObject root;
        private float delayTimeForBackKey = 0;
        void Start()
        {
            _BtnYes.onClick.AddListener(onClickYes);
            _BtnNo.onClick.AddListener(onClickNo);
            PlatformUtils.SetKeyEnable();
        }

        void onClickYes()
        {
            PlatformUtils.ApplicationExit();
        }

        void onClickNo()
        {
            MyAD_Plaque.CloseAD("exit_game");
            root.SetActive(false);
            Time.timeScale = 1;
        }

        void Update()
        {
            // The timer starts at 0 and resets only on an accepted press, so a press within 1
            // second of startup or of the last accepted press is ignored.
            delayTimeForBackKey += Time.deltaTime;
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (delayTimeForBackKey < DELAY_FOR_BACK_KEY)
                {
                    Debug.Log("频繁的按返回键");
                    return;
                }
                Debug.Log("按返回键 - 退出游戏");
                delayTimeForBackKey = 0; // reset
                if (PlatformUtils.IsSupportExit())
                {
                    PlatformUtils.OpenExitGame();
                }
                else
                {
                    Debug.Log(root);
                    root.SetActive(true);
                    // Pauses the game while the panel is open; onClickNo restores timeScale to 1.
                    Time.timeScale = 0;
                }
                // Runs after either branch; onClickNo closes the ad with the same "exit_game" key.
                MyAD_Plaque.ShowAD("exit_game", -1);
            }
        }
    }
}
