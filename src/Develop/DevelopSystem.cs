/*
 * Runs a debug overlay of six integer settings, each held in a ReactiveProperty. Other code reads
 * them with GetValue or IsOn, or subscribes through OnValueObservable, while the IMGUI menu in
 * OnGUI steps each value through 0 to MaxValue-1. Start makes a click on the FPS text open the
 * menu, which pauses time, or close it. It also sets up per-frame streams that refresh the FPS and
 * memory readouts while the Fps setting is nonzero and clear them when it is zero. Awake destroys
 * the component's GameObject.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Core;
using LansaNo.Data;

namespace LansaNo.Develop
{
    public class DevelopSystem : Singleton<DevelopSystem>
    {
        /// <summary>
        /// Length in seconds of the window over which frames are counted before the FPS text is
        /// refreshed.
        /// </summary>
        private const float Interval = 0.5f;

        /// <summary>
        /// Each member's integer value is used as an index into _DebugSetting, so the members must
        /// stay in the same order as the array entries; Max equals the entry count, six.
        /// </summary>
        public enum ContentId
        {
            Fps,
            ShowDebugInfo,
            Ads,
            Hud,
            Bg,
            Blood,
            Max
        }

        /// <summary>
        /// One setting: ValueStream holds its value, GetText turns a value into the text drawn
        /// beside its button, and MaxValue bounds the cycle so the value runs from 0 to MaxValue-1.
        /// </summary>
        private class DebugSetting
        {
            public string Name{ get;set; }
            public delegate string DelegateText(int value);
            public DelegateText GetText{ get;set; }
            public ReactiveProperty<int> ValueStream{ get; }
            /// <summary>
            /// The default of 2 gives an OFF/ON pair that matches the default GetText.
            /// </summary>
            public int MaxValue{ get;set; } = 2;

            public DebugSetting(int initialValue = 0)
            {
                // Any nonzero value reads as ON, so settings with more than two values need their
                // own GetText.
                GetText = value => value == 0 ? "OFF" : "ON";
                ValueStream = new ReactiveProperty<int>(initialValue);
            }
        }

        /// <summary>
        /// Static, so every instance shares these values. Entries built with 1 start as ON, and the
        /// order must match ContentId.
        /// </summary>
        private static readonly DebugSetting[] _DebugSetting = new[]
        {
            new DebugSetting(){Name="FPS表示"},
            new DebugSetting(){Name="デバッグ表示"},
            new DebugSetting(1){Name="広告表示"},
            new DebugSetting(1){Name="UI表示"},
            new DebugSetting(){Name="背景変更"},
            new DebugSetting(1){Name="血表示"},
        };

        #region SerializeField
        [SerializeField]
        private GameObject _UI;
        [SerializeField]
        private Text _TextFps;
        [SerializeField]
        private Text _TextMemory;
        [SerializeField]
        private DataBg _DataBg;
        #endregion

        private float _OldTime;
        private int _Frame;
        private float _FrameRate;

        private Canvas _Canvas;

        void SetSetting()
        {
            // Value 0 means OFF, and value x names BgList entry x-1, so value 1 shows the name of
            // the first entry's Default.
            _DebugSetting[(int)ContentId.Bg].GetText = (x => x == 0 ? "OFF" : _DataBg.BgList[x-1].Default.name);
            // Count+1 leaves room for OFF plus every list entry: with 3 backgrounds the values run
            // 0 through 3.
            _DebugSetting[(int)ContentId.Bg].MaxValue = _DataBg.BgList.Count + 1;
        }

        /// <summary>
        /// A UniRx ReactiveProperty sends its current value on subscribe, so a new subscriber gets
        /// the setting at once and then each change.
        /// </summary>
        public IObservable<int> OnValueObservable(ContentId id)
        {
            return _DebugSetting[(int)id].ValueStream;
        }

        /// <summary>
        /// The array is static, so disposing ends the stream for every subscriber of that id in
        /// every instance.
        /// </summary>
        public void DisposeValueStream(ContentId id)
        {
            _DebugSetting[(int)id].ValueStream.Dispose();
        }

        /// <summary>
        /// No range check is made: a value outside 0 to MaxValue-1 is stored as given, and only the
        /// next menu click wraps it with the modulo.
        /// </summary>
        public void SetValue(ContentId id, int value)
        {
            _DebugSetting[(int)id].ValueStream.Value = value;
        }

        public bool IsOn(ContentId id)
        {
            return _DebugSetting[(int)id].ValueStream.Value != 0;
        }

        public int GetValue(ContentId id)
        {
            return _DebugSetting[(int)id].ValueStream.Value;
        }

        void Awake()
        {
            //ビルド版には不要なのではじめから入っていないように見せかける
            Destroy(gameObject);
        }

        void Start()
        {
            // Starts the first FPS counting window.
            _OldTime = Time.realtimeSinceStartup;

            // Must run before OnGUI draws the Bg entry, because that entry's text and range depend
            // on _DataBg.
            SetSetting();


            //TextをUI表示ボタンとして使う
            _TextFps.GetComponent<Button>().OnClickAsObservable().Subscribe(_ => {
                // While the menu is open, a time scale of 0 pauses the game, and closing the menu
                // sets it back to 1.
                if(_UI.activeSelf)
                {
                    Time.timeScale = 1f;
                    _UI.SetActive(false);
                }
                else
                {
                    Time.timeScale = 0f;
                    _UI.SetActive(true);
                }
            });

            //FPS
            this.UpdateAsObservable()
                .Where(_ => IsOn(ContentId.Fps))
                .Subscribe(_ => {
                    // Counts frames only while FPS display is on.
                    _Frame++;
                    // Uses real time, so the count keeps running while the menu has timeScale at
                    // 0.
                    var diff = Time.realtimeSinceStartup - _OldTime;
                    if(diff >= Interval)
                    {
                        // For example, 31 frames over 0.52 seconds gives about 59.62, shown as
                        // "FPS:59.62"; the window then restarts from zero.
                        _FrameRate = (float)_Frame / diff;
                        _TextFps.text = string.Format("FPS:{0:f2}", _FrameRate);
                        _OldTime = Time.realtimeSinceStartup;
                        _Frame = 0;
                    }
                });

            //FPS非表示
            this.UpdateAsObservable()
                .Where(_ => !IsOn(ContentId.Fps))
                .Where(_ => _TextFps.text.Length > 0)
                .Subscribe(_ => { _TextFps.text = ""; _TextMemory.enabled = false; });

            //メモリ表示
            this.UpdateAsObservable()
                .Where(_ => IsOn(ContentId.Fps))
                .Subscribe(_ => {
                    // Shifting right by 10 turns bytes into KB, and dividing by 1024 gives MB:
                    // 52,428,800 bytes becomes 51,200, then 50.0, shown as "50.0 MB".
                    float alloc = (UnityEngine.Profiling.Profiler.GetTotalAllocatedMemoryLong() >> 10) / 1024.0f;
                    float unused= (UnityEngine.Profiling.Profiler.GetTotalUnusedReservedMemoryLong() >> 10) / 1024.0f;
                    float total = (UnityEngine.Profiling.Profiler.GetTotalReservedMemoryLong() >> 10) / 1024.0f;
                    _TextMemory.text = alloc.ToString("0.0") + " MB\n" + unused.ToString("0.0") + " MB\n" + total.ToString("0.0") + " MB";
                    _TextMemory.enabled = true;
                });

            // Reads the first Canvas found on this object or its children.
            _Canvas = GetComponentInChildren<Canvas>();
            // Sets Camera.main again on any frame in which the canvas has no world camera.
            this.UpdateAsObservable()
                .Where( _ => _Canvas.worldCamera == null)
                .Subscribe(_ => { _Canvas.worldCamera = Camera.main; });
        }

        /// <summary>
        /// Draws the settings menu, but only while the _UI object is active.
        /// </summary>
        public void OnGUI()
        {
            if(!_UI.activeSelf)
            {
                return;
            }
            // The scale is the screen size over the reference size in Utility.Resolution, so the
            // fixed coordinates below are in that reference resolution.
            GUIUtility.ScaleAroundPivot(new Vector2(Screen.width/(float)Utility.Resolution.DefaultWidth, Screen.height/(float)Utility.Resolution.DefaultHeight), Vector2.zero);

            var state = new GUIStyleState();
            var style = new GUIStyle();
            state.textColor = Color.white;
            style.fontSize = 30;
            style.normal = state;

            Vector2 pos = new Vector2(60.0f, 150.0f);
            Vector2 size = new Vector2(500.0f, 40.0f);
            foreach(var debug in _DebugSetting)
            {
                // An entry without a name leaves a blank row.
                if(string.IsNullOrEmpty(debug.Name))
                {
                    pos.y += size.y;
                    continue;
                }
                // The value's text is drawn 300 units to the right of the button.
                var buttonText = debug.GetText(debug.ValueStream.Value);
                GUI.Label(new Rect(new Vector2(pos.x + 300.0f, pos.y), size), buttonText, style);
                if(GUI.Button(new Rect(pos, size), debug.Name, style))
                {
                    // For example, with 3 backgrounds Bg has MaxValue 4, so a click at value 3
                    // gives (3+1)%4 = 0, which is back to OFF.
                    debug.ValueStream.Value = (debug.ValueStream.Value + 1) % debug.MaxValue;
                }
                pos.y += size.y;
            }
            // Resets the GUI matrix so the scaling does not carry over into later GUI drawing.
            GUI.matrix = Matrix4x4.identity;
        }
    }
}
