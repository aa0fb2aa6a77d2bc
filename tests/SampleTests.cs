/*
 * Builds the sample screens by hand on one canvas, then drives them through simulated frames. The
 * tests check the rising score, the chained fades, the popup callbacks, the native alert, review
 * and taptic calls, and the sliding button row. Samples stores the start transition, registers a
 * scene builder and loads it. Every test calls it first, then taps buttons by name or calls
 * UIManager, and advances time with Engine.Run before asserting. Objects are found by name, so the
 * builder must create each name once. Log and Output hold the lines written by the code under
 * test, and several checks read them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UniRx;
using LansaNo.App.Manager;
using LansaNo.App.Sample;
using LansaNo.Core;
using LansaNo.Core.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The sample screens on a canvas with the popup manager and fades.</summary>
    public class SampleTests : Play
    {
        /// <summary>
        /// Makes a popup of type T under the canvas, with a Root child that holds a CanvasGroup and
        /// the close, decide and cancel buttons. The object is left inactive, so the component does
        /// not start until the caller has added any extra children and fields and then activates
        /// it. Root is also left inactive, so the popup begins hidden.
        /// </summary>
        static GameObject Popup<T>(Transform canvas) where T : UIBase
        {
            var go = Build.Ui(typeof(T).Name, canvas);
            go.SetActive(false);
            go.AddComponent<T>();
            var root = Build.Ui("Root", go.transform, typeof(CanvasGroup));
            foreach (var b in new[] { "ButtonClose", "ButtonDecide", "ButtonCancel" }) Build.Ui(b, root.transform, typeof(Button));
            root.SetActive(false);
            return go;
        }

        /// <summary>
        /// The transition is written to the static before the scene loads, so the GameController
        /// built inside the scene sees it. Startup is the default; the slide-in test passes None.
        /// </summary>
        void Samples(GameController.TransitionType transition = GameController.TransitionType.Startup)
        {
            GameController.Transition = transition;
            Engine.RegisterScene("Samples", -1, () =>
            {
                new GameObject("UIManager", typeof(UIManager));
                new GameObject("FadeManager", typeof(FadeManager));
                new GameObject("GameController", typeof(GameController));
                Build.Go("EventSystem", null, typeof(EventSystem));
                var canvas = Build.Ui("Canvas", null, typeof(Canvas), typeof(CanvasScaler)).transform;
                canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(640, 1136);
                var ui = Build.Ui("SampleUI", canvas);
                // SampleUI goes onto an inactive object so its four _Btn fields can be filled by
                // name before it starts. Activating the object afterwards starts it with the
                // buttons already in place.
                ui.SetActive(false);
                var sample = ui.AddComponent<SampleUI>();
                foreach (var b in new[] { "Fade", "Popup", "Share", "Pooler" }) sample.Set("_Btn" + b, Build.Ui("Btn" + b, ui.transform, typeof(Button)).GetComponent<Button>());
                ui.SetActive(true);
                var popup1 = Popup<SamplePopup1>(canvas);
                // The first popup also gets a TextScore label under Root and a link to the sample
                // UI object; the score test reads that label back.
                Build.Ui("TextScore", popup1.transform.Find("Root"), typeof(Text));
                popup1.GetComponent<SamplePopup1>().Set("_SampleUI", ui);
                popup1.SetActive(true);
                Popup<SamplePopup2>(canvas).SetActive(true);
                Popup<SamplePopupAd>(canvas).SetActive(true);
                Popup<SampleFill1>(canvas).SetActive(true);
                var fill2 = Popup<SampleFill2>(canvas);
                foreach (var n in new[] { "ButtonAlert", "ButtonReview" }) Build.Ui(n, fill2.transform.Find("Root"), typeof(Button));
                foreach (var n in new[] { "TextDpi", "TextScreen" }) Build.Ui(n, fill2.transform.Find("Root"), typeof(Text));
                fill2.SetActive(true);
                Popup<SampleFill3>(canvas).SetActive(true);
                var fill4 = Popup<SampleFill4>(canvas);
                var f4 = fill4.GetComponent<SampleFill4>();
                // The Android and iOS roots and the three input fields sit directly under the
                // popup rather than under Root.
                f4.Set("_AndroidRoot", Build.Ui("Android", fill4.transform)).Set("_iOSRoot", Build.Ui("iOS", fill4.transform));
                foreach (var n in new[] { "_AndroidMilliseconds", "_AndroidAmplitude", "_iOSSystemId" }) f4.Set(n, Build.Ui(n, fill4.transform, typeof(InputField)).GetComponent<InputField>());
                fill4.SetActive(true);
                var anim = Build.Ui("BtnAnim", canvas);
                anim.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 100);
                for (int i = 0; i < 2; i++) Build.Ui("Animated" + i, anim.transform, typeof(Button));
                // SampleBtnAnim is added last, to an active object, so both Animated buttons
                // already exist when it starts.
                anim.AddComponent<SampleBtnAnim>();
            });
            UnityEngine.SceneManagement.SceneManager.LoadScene("Samples");
            // A tenth of a second lets the loaded scene's components start before a test acts.
            Engine.Run(0.1f);
        }

        /// <summary>
        /// Fails with the object's name as the message when Tap returns false. GameObject.Find only
        /// sees active objects, so the named button must be visible.
        /// </summary>
        static void Tap(string name) => Assert.True(EventSystem.Tap(GameObject.Find(name)), name);
        static GameObject Root(string popup) => GameObject.Find(popup).transform.Find("Root").gameObject;

        [Fact]
        public void ScoreRisesAndTheFirstPopupShowsIt()
        {
            Samples();
            var scores = new List<int>();
            ((IObservableScore)Object.FindObjectOfType<SampleUI>()).ScoreObservable().Subscribe(scores.Add);
            Engine.Run(2);
            Assert.Equal(new[] { 0, 1 }, scores);
            Tap("BtnPopup");
            Engine.Run(1.05f);
            Assert.True(Root("SamplePopup1").activeSelf);
            // By 1.05 s later the score has moved on, so the popup's label must show 2, one more
            // than the last value collected.
            Assert.Equal("2", GameObject.Find("TextScore").GetComponent<Text>().text);
            Tap("ButtonClose");
            Engine.Run(0.5f);
            Assert.Contains("ShowSamplePopup1 close", Log);
        }

        [Fact]
        public void FadeButtonChainsTheFourFades()
        {
            Samples();
            Tap("BtnFade");
            // Partway through the chain a fade is running. By 3.2 s in total no fade runs, but
            // IsTransition is still set.
            Engine.Run(0.9f);
            Assert.True(FadeManager.Instance.IsFading);
            Engine.Run(2.3f);
            Assert.False(FadeManager.Instance.IsFading);
            Assert.True(FadeManager.Instance.IsTransition);
        }

        [Theory]
        [InlineData("ButtonDecide", "ShowSamplePopup2 decide")]
        [InlineData("ButtonCancel", "ShowSamplePopup2 cancel")]
        public void SecondPopupCallsBackItsButtons(string button, string said)
        {
            Samples();
            Tap("BtnShare");
            Engine.Run(0.5f);
            Assert.True(Root("SamplePopup2").activeSelf);
            Tap(button);
            Engine.Run(0.5f);
            // Only this popup's lines are compared, and in order, so the button's callback must
            // fire once and before the close callback.
            Assert.Equal(new[] { said, "ShowSamplePopup2 close" }, Log.Where(l => l.StartsWith("ShowSamplePopup2")));
        }

        [Theory]
        [InlineData("SampleFill1")]
        [InlineData("SampleFill2")]
        [InlineData("SampleFill3")]
        [InlineData("SampleFill4")]
        [InlineData("SamplePopupAd")]
        public void PanelsOpenAndClose(string panel)
        {
            Samples();
            bool opened = false, closed = false;
            UIManager.Instance.Show(panel, new PopupParam().SetOpen(() => opened = true).SetClose(() => closed = true));
            Engine.Run(0.5f);
            Assert.True(Root(panel).activeSelf);
            Assert.True(opened);
            // A zero offset, to two decimals, means Root sits on its anchor half a second after
            // Show.
            Assert.Equal(0, Root(panel).GetComponent<RectTransform>().anchoredPosition.magnitude, 2);
            GameObject.Find(panel).GetComponent<UIBase>().Close();
            Engine.Run(0.5f);
            Assert.False(Root(panel).activeSelf);
            Assert.True(closed);
        }

        [Fact]
        public void AlertReviewAndTapticReachTheDevice()
        {
            Samples();
            UIManager.Instance.Show("SampleFill2");
            Engine.Run(0.5f);
            Assert.Equal("native\nw:640\nh:1136", GameObject.Find("TextScreen").GetComponent<Text>().text);
            Tap("ButtonAlert");
            Engine.Run(0.2f);
            // The first alert gets the default answer and reports decide. Setting AlertAnswer to 1
            // makes the second alert report cancel.
            Plugins.AlertAnswer = "1";
            Tap("ButtonAlert");
            Engine.Run(0.2f);
            Assert.Equal(new[] { "CallbackAlert decide", "CallbackAlert cancel" }, Log.Where(l => l.StartsWith("CallbackAlert")));
            Tap("ButtonReview");
            Assert.Contains("[device] ShowReviewPage YOUR_STORE_APP_ID", Output.ToString());

            var fill4 = Object.FindObjectOfType<SampleFill4>();
            var amplitude = GameObject.Find("_AndroidAmplitude").GetComponent<InputField>();
            Assert.Equal("255", amplitude.text);
            // After the edit ends with 999, the Android call still sends 255 with 100, so 999 is
            // not taken as the amplitude.
            amplitude.onEndEdit.Invoke("999");
            fill4.OnButtonAndroid();
            fill4.OnButtoniOS(3);
            Assert.Contains("[device] Taptic 255 100", Output.ToString());
            Assert.Contains("[device] Taptic 3", Output.ToString());
        }

        [Fact]
        public void ButtonsSlideInWhenPlayStarts()
        {
            Samples(GameController.TransitionType.None);
            var buttons = Enumerable.Range(0, 2).Select(i => GameObject.Find("BtnAnim").transform.Find("Animated" + i).gameObject).ToList();
            // With no start transition the two buttons start hidden. After 0.3 s they are shown,
            // with the second still beyond x 300, and a second later both rest at x 0.
            Assert.All(buttons, b => Assert.False(b.activeSelf));
            Engine.Run(0.3f);
            Assert.All(buttons, b => Assert.True(b.activeSelf));
            Assert.True(buttons[1].GetComponent<RectTransform>().anchoredPosition.x > 300);
            Engine.Run(1);
            Assert.All(buttons, b => Assert.Equal(0, b.GetComponent<RectTransform>().anchoredPosition.x, 2));
        }
    }
}
