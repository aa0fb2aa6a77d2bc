/*
 * Runs a persistent debug panel that, while isEnabled, lets a tester type a stage number and
 * stores the match in the static StageNoSelected for other code to read. Static flags switch the
 * panel and test ads on or off. _DataStage must be set before the OK button is pressed.
 */
using UnityEngine;
using LansaNo.Core;
using LansaNo.Data;
using UnityEngine.UI;
using System.Linq;
using UniRx;

// GameTest 

public class GameTest : Singleton<GameTest>
{
    public static bool isEnabled = true;
    public static bool isTestAd = true;

    public static int StageNoSelected = -1;
    public static DataStage _DataStage ;

    [SerializeField]
    GameObject root;
    [SerializeField]
    Text _TextFps;
    [SerializeField]
    Text _TextMemory;
    [SerializeField]
    InputField inputStageNo;
    [SerializeField]
    Button btnOK;
    [SerializeField]
    Button btnCancel;

    const float Interval = 0.5f;
    float _OldTime;
    int _Frame;
    int _FrameRate;

    void Awake ()
    {
        if (isEnabled)
        {
            // Any object that isn't Instance destroys itself.
            if (Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            // DontDestroyOnLoad applies only to root objects, so a nested panel is left to its
            // parent.
            if (transform.parent == null)
                DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start ()
    {
        _TextFps.text = "";

        btnOK.OnClickAsObservable()
            .Subscribe(_ => {
                // Input "12" matches the stage whose prefab is named "Stage12"; with no match the
                // choice resets to -1 and the field clears while the panel stays open.
                var stage = _DataStage.Order.FirstOrDefault(x=> x.Prefab.name == "Stage"+inputStageNo.text);
                if (stage !=null) 
                {
                    StageNoSelected = stage.StageNo;
                    root.SetActive(false);
                }
                else 
                {
                    StageNoSelected = -1;
                    inputStageNo.text = "";
                }
            });
        btnCancel.OnClickAsObservable()
                .Subscribe(_ => {
                    root.SetActive(false);
                });
    }
}
