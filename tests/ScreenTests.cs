/*
 * Builds small scenes from the game's own screen components. The tests check scene changes and
 * returns, popup callbacks and their guards during fades, dimmed button text, fade timing and the
 * title skip. Scene builders are registered with Engine.RegisterScene and loaded through Unity's
 * SceneManager. Time advances one frame with Engine.Step, or by seconds with Engine.Run. The
 * game's SceneManager is aliased so the short name means it, and Unity's is always written out in
 * full. Objects are found by name, so each scene creates each name once.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using LansaNo.App.Manager;
using LansaNo.App.Presenter;
using LansaNo.App.Scene;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Ext;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using SceneManager = LansaNo.App.Manager.SceneManager;

namespace Tests
{
    /// <summary>The screen framework on small scenes made of the game's own components.</summary>
    public class ScreenTests : Play
    {
        /// <summary>A scene as Base expects it: camera, event system and a fading canvas under the Base object.</summary>
        static GameObject BaseScene(string name, bool withSceneManager, bool withInput = true)
        {
            // Only the first scene makes the game's SceneManager; the tests keep using that same
            // Singleton after further scenes load.
            if (withSceneManager) new GameObject("SceneManager", typeof(SceneManager));
            var root = new GameObject(name, typeof(Base));
            Build.Go("Camera", root.transform, typeof(Camera));
            if (withInput) Build.Go("EventSystem", root.transform, typeof(EventSystem));
            // The Canvas carries a CanvasGroup, so each scene adds one. The change test relies on
            // this to see that only the shown scene's group stays active.
            Build.Ui("Canvas", root.transform, typeof(Canvas), typeof(CanvasGroup));
            return root;
        }

        /// <summary>
        /// Searches the named scene's roots, including inactive objects, because a scene left
        /// behind has its children switched off and GameObject.Find would miss them. Single fails
        /// unless there is exactly one EventSystem.
        /// </summary>
        static EventSystem Input(string scene) => UnityEngine.SceneManagement.SceneManager.GetSceneByName(scene).GetRootGameObjects()
            .SelectMany(r => r.GetComponentsInChildren<EventSystem>(true)).Single();

        /// <summary>
        /// Uses the same Root, CanvasGroup and three buttons as the sample popups, with Root left
        /// hidden.
        /// </summary>
        static GameObject Popup(string name, Transform parent, System.Type type)
        {
            var popup = Build.Ui(name, parent, type);
            var root = Build.Ui("Root", popup.transform, typeof(CanvasGroup));
            foreach (var b in new[] { "ButtonClose", "ButtonDecide", "ButtonCancel" }) Build.Ui(b, root.transform, typeof(Button));
            root.SetActive(false);
            return popup;
        }

        /// <summary>
        /// Looks among active buttons for exactly one with the name, and ignores whether the tap
        /// was delivered.
        /// </summary>
        static void Tap(string name) => EventSystem.Tap(Object.FindObjectsOfType<Button>().Single(b => b.name == name).gameObject);

        [Fact]
        public void ChangeLoadsAndBackReturns()
        {
            Engine.RegisterScene("A", -1, () =>
            {
                var a = BaseScene("A", true);
                Build.Ui("ToB", a.transform.Find("Canvas"), typeof(Button), typeof(Changer)).GetComponent<Changer>().Set("_Name", "B");
            });
            Engine.RegisterScene("B", -1, () => BaseScene("B", false));
            UnityEngine.SceneManagement.SceneManager.LoadScene("A");
            Engine.Run(0.1f);
            var button = Object.FindObjectsOfType<Button>().Single().gameObject;
            // The second click comes before any frame passes. The later count of two scenes shows
            // that it does not load B again.
            button.GetButton().onClick.Invoke();
            button.GetButton().onClick.Invoke();
            Engine.Step();
            // One frame after the click, A's input is already off.
            Assert.False(Input("A").enabled);

            Engine.Run(1);
            Assert.Equal(2, UnityEngine.SceneManagement.SceneManager.sceneCount);
            Assert.True(Input("B").enabled);
            // FindObjectsOfType skips inactive objects, so the single CanvasGroup found at full
            // alpha is B's while A's children are switched off.
            Assert.Equal(1f, Object.FindObjectsOfType<CanvasGroup>().Single().alpha);
            var a = GameObject.Find("A");
            Assert.All(a.transform.Cast<Transform>(), t => Assert.False(t.gameObject.activeSelf));

            Singleton<SceneManager>.Instance.Back();
            // Back switches A's children on at once but keeps A's input off until B is gone, a
            // second later.
            Assert.All(a.transform.Cast<Transform>(), t => Assert.True(t.gameObject.activeSelf));
            Assert.False(Input("A").enabled);
            Engine.Run(1);
            Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.sceneCount);
            Assert.True(Input("A").enabled);
        }

        [Fact]
        public void ASceneWithoutInputIsShownAndLeft()
        {
            Engine.RegisterScene("A", -1, () => BaseScene("A", true));
            Engine.RegisterScene("C", -1, () => BaseScene("C", false, false));
            UnityEngine.SceneManagement.SceneManager.LoadScene("A");
            Engine.Run(0.1f);
            // C has no EventSystem, so this checks that the change and Back complete without one.
            Singleton<SceneManager>.Instance.Change("C", false);
            Engine.Run(1);
            Assert.All(GameObject.Find("A").transform.Cast<Transform>(), t => Assert.False(t.gameObject.activeSelf));

            Singleton<SceneManager>.Instance.Back();
            Engine.Run(1);
            Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.sceneCount);
            Assert.True(Input("A").enabled);
        }

        void PopupScene()
        {
            Engine.RegisterScene("Popups", -1, () =>
            {
                // The popup scene holds a PopupBg with its own Root and Image, a bare UIBase
                // popup, and a MessagePopup. The MessagePopup's text and its three buttons, each
                // with a Label, are linked by field name.
                new GameObject("UIManager", typeof(UIManager));
                Build.Go("EventSystem", null, typeof(EventSystem));
                var canvas = Build.Ui("Canvas", null, typeof(Canvas));
                var bg = Build.Ui("PopupBg", canvas.transform, typeof(PopupBg));
                Build.Ui("Image", Build.Ui("Root", bg.transform).transform, typeof(Image));
                Popup("UIBase", canvas.transform, typeof(UIBase));
                var message = Popup("MessagePopup", canvas.transform, typeof(MessagePopup));
                var root = message.transform.Find("Root");
                var text = Build.Ui("Text", root, typeof(Text)).GetComponent<Text>();
                message.GetComponent<MessagePopup>().Set("_Text", text);
                foreach (var b in new[] { "Left", "Right", "Center" })
                {
                    var button = Build.Ui(b, root, typeof(Button));
                    Build.Ui("Label", button.transform, typeof(Text));
                    message.GetComponent<MessagePopup>().Set("_Btn" + b, button.GetComponent<Button>());
                }
            });
            UnityEngine.SceneManagement.SceneManager.LoadScene("Popups");
            Engine.Run(0.1f);
        }

        [Fact]
        public void PopupOpensAndItsButtonsCallBackOnce()
        {
            PopupScene();
            var calls = new List<string>();
            var param = new PopupParam().SetOpen(() => calls.Add("open")).SetDecide(() => calls.Add("decide"))
                .SetCancel(() => calls.Add("cancel")).SetClose(() => calls.Add("close"));
            UIManager.Instance.Show("UIBase", param);
            var root = GameObject.Find("UIBase").transform.Find("Root").gameObject;
            var bg = GameObject.Find("PopupBg");
            // Root is shown in the same call, but the open callback waits until the half second
            // has passed.
            Assert.True(root.activeSelf);
            Assert.Empty(calls);
            Engine.Run(0.5f);
            Assert.Equal(new[] { "open" }, calls);
            Assert.True(bg.transform.Find("Root").gameObject.activeSelf);
            // The background is moved to sit directly behind the shown popup.
            Assert.Equal(GameObject.Find("UIBase").transform.GetSiblingIndex() - 1, bg.transform.GetSiblingIndex());

            Tap("ButtonDecide");
            // The second tap comes before any frame passes and adds nothing, so decide and close
            // are each called once.
            Tap("ButtonDecide");
            Engine.Run(0.5f);
            Assert.Equal(new[] { "open", "decide", "close" }, calls);
            Assert.False(root.activeSelf);
            Assert.False(bg.transform.Find("Root").gameObject.activeSelf);

            // Showing again with the reused param adds only cancel; neither open nor close is
            // called a second time.
            UIManager.Instance.Show("UIBase", param.SetCancel(() => calls.Add("cancel")));
            Engine.Run(0.5f);
            Tap("ButtonCancel");
            Engine.Run(0.5f);
            Assert.Equal(new[] { "open", "decide", "close", "cancel" }, calls);
        }

        [Fact]
        public void ClickWhilePopupFadesIsIgnored()
        {
            PopupScene();
            var closed = 0;
            UIManager.Instance.Show("UIBase", new PopupParam().SetClose(() => closed++));
            Engine.Step();
            // One frame into the opening, the static IsTransition is set and the close tap is
            // ignored. The popup stays open, with no close call, even a second later.
            Assert.True(UIBase.IsTransition);
            Tap("ButtonClose");
            Engine.Run(1);
            Assert.Equal(0, closed);
            Assert.True(GameObject.Find("UIBase").transform.Find("Root").gameObject.activeSelf);
        }

        [Fact]
        public void PopupOpenedAgainWhileClosingStaysOpen()
        {
            PopupScene();
            UIManager.Instance.Show("UIBase");
            Engine.Run(0.5f);
            GameObject.Find("UIBase").GetComponent<UIBase>().Close();
            // Show arrives one frame after Close. The popup ends open at full alpha, and only the
            // new open callback runs.
            Engine.Step();
            var calls = new List<string>();
            UIManager.Instance.Show("UIBase", new PopupParam().SetOpen(() => calls.Add("open")).SetClose(() => calls.Add("close")));
            Engine.Run(0.5f);
            Assert.True(GameObject.Find("UIBase").transform.Find("Root").gameObject.activeSelf);
            Assert.Equal(1f, GameObject.Find("UIBase").GetComponentInChildren<CanvasGroup>().alpha);
            Assert.Equal(new[] { "open" }, calls);
        }

        [Fact]
        public void ButtonTextDimsWithItsCanvasGroup()
        {
            var group = Build.Ui("Group", null, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
            var text = Build.Ui("Label", Build.Ui("Box", group.transform).transform, typeof(Text)).GetComponent<Text>();
            text.gameObject.AddComponent<ButtonChildText>().Set("_CanvasGroup", group);
            // The first frame lets the component start. Each change of interactable then shows in
            // the text's alpha, 0.5 or 1, one frame later.
            Engine.Step();
            group.interactable = false;
            Engine.Step();
            Assert.Equal(0.5f, text.color.a);
            group.interactable = true;
            Engine.Step();
            Assert.Equal(1f, text.color.a);
        }

        [Fact]
        public void MessagePopupShowsItsMessageAndButtonsCallBack()
        {
            PopupScene();
            var pressed = new List<int>();
            // GetParamTwo fills in the message and the two button labels; the callbacks are set on
            // it afterwards.
            var message = MessagePopup.GetParamTwo("Really?", "Yes", "No");
            message.Callback0 = () => pressed.Add(0);
            message.Callback1 = () => pressed.Add(1);
            UIManager.Instance.Show("MessagePopup", new PopupParam().SetParam(message));
            Engine.Run(0.5f);
            Assert.Equal("Really?", GameObject.Find("Text").GetComponent<Text>().text);
            Assert.Null(GameObject.Find("Center"));
            // The third button stays hidden, so Find returns null. Tapping Right runs Callback1
            // and closes the popup.
            Tap("Right");
            Engine.Run(0.5f);
            Assert.Equal(new[] { 1 }, pressed);
            Assert.False(GameObject.Find("MessagePopup").transform.Find("Root").gameObject.activeSelf);
        }

        [Fact]
        public void FadesCallBackWhenTheirTimeHasPassed()
        {
            var fade = new GameObject("FadeManager", typeof(FadeManager)).GetComponent<FadeManager>();
            var done = new List<string>();
            // BlackOut's callback chains BlackIn, so the list fills only as each half second ends:
            // empty at 0.4 s, BlackOut by 0.6 s, and BlackIn by 1.2 s.
            Engine.Step();
            fade.BlackOut(0.5f, () => { done.Add("BlackOut"); fade.BlackIn(0.5f, () => done.Add("BlackIn")); });
            Engine.Run(0.4f);
            Assert.Empty(done);
            Engine.Run(0.2f);
            Assert.Equal(new[] { "BlackOut" }, done);
            Engine.Run(0.6f);
            Assert.Equal(new[] { "BlackOut", "BlackIn" }, done);
            // The white pair runs one after the other, each given 1.1 s for its one-second fade.
            fade.WhiteOut(1, () => done.Add("WhiteOut"));
            Engine.Run(1.1f);
            fade.WhiteIn(1, () => done.Add("WhiteIn"));
            Engine.Run(1.1f);
            Assert.Equal(new[] { "BlackOut", "BlackIn", "WhiteOut", "WhiteIn" }, done);
        }

        [Fact]
        public void TitleIsSkippedWithAtMostOneSavedStage()
        {
            Load(0);
            // With one saved stage and the Top transition, the controller's first frame reports
            // Play and resets the transition to None.
            SaveManager.Instance.GetStageData(GameMode.Normal, 1);
            GameController.Transition = GameController.TransitionType.Top;
            var game = new GameObject("GameController", typeof(GameController)).GetComponent<GameController>();
            var seen = new List<GameStatus>();
            game.OnStatusObservable().Subscribe(seen.Add);
            Engine.Step();
            Assert.Equal(GameStatus.Play, seen.Last());
            Assert.Equal(GameController.TransitionType.None, GameController.Transition);
        }
    }
}
