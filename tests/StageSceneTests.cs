/*
 * Drives the stage scene through whole play sessions and checks what each step leaves behind: the
 * game status, which popups are showing, the stage prefabs in the scene, the saved progress, and
 * the analytics and device calls recorded in Log and Output. StageScenePlay has the shared
 * helpers: it seeds save data on the start scene, then loads scene 1 directly. StageSceneTests
 * sets GameController.Transition before every Stage call to choose between the title screen and
 * straight play. It then moves the game on with engine frames, swipes and button taps.
 */
using System.Linq;
using Host;
using LansaNo.App.Manager;
using LansaNo.App.Scene;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The host's stage scene (build index 1), loaded behind the signature check.</summary>
    public abstract class StageScenePlay : Play
    {
        /// <summary>
        /// Subscribing and disposing at once only catches a value the observable pushes
        /// synchronously during Subscribe; if none comes, the result stays Init.
        /// </summary>
        protected static GameStatus Status()
        {
            var status = GameStatus.Init;
            GameController.Instance.OnStatusObservable().Subscribe(x => status = x).Dispose();
            return status;
        }

        /// <summary>
        /// Single throws unless exactly one Button with this name is loaded, so two popups sharing
        /// a button name fail the test here. The name is the assertion message when the tap is not
        /// taken.
        /// </summary>
        protected static void Click(string name) => Assert.True(EventSystem.Tap(Object.FindObjectsOfType<Button>().Single(b => b.name == name).gameObject), name);

        /// <summary>
        /// The callback runs after Load(0) has created the SaveManager but before scene 1 loads, so
        /// the stage scene starts from the edited data. Half a second of frames lets the scene
        /// settle before the test asserts.
        /// </summary>
        protected void Stage(System.Action<SaveManager> save = null)
        {
            Load(0);
            save?.Invoke(SaveManager.Instance);
            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
            Engine.Run(0.5f);
        }

    }

    /// <summary>The play loop in the stage scene.</summary>
    public class StageSceneTests : StageScenePlay
    {
        /// <summary>
        /// Matches whole trimmed lines of the captured output, so "failLevel L_2" does not also
        /// match a longer call that happens to contain it.
        /// </summary>
        bool DeviceGot(string call) => Output.ToString().Split('\n').Any(l => l.Trim() == "[device] " + call);

        /// <summary>
        /// Only the popup object is searched by name; its "Root" child is then found through the
        /// transform, so the child can be inactive and still be found.
        /// </summary>
        static GameObject Root(string popup) => GameObject.Find(popup).transform.Find("Root").gameObject;

        /// <summary>Cuts the captive's rope; it lands by the goal.</summary>
        static void CutCaptive() => Swipe(-2, 2.5f, -0.4f, 2.5f);

        [Fact]
        public void TitleOpensWithSavedProgressAndStartPlays()
        {
            // Top makes the scene open on the title screen, so the status is Top and no Retry
            // button exists until start is pressed.
            GameController.Transition = GameController.TransitionType.Top;
            Stage(save => { save.GetStageData(GameMode.Normal, 1); save.GetStageData(GameMode.Normal, 2); });
            Assert.Equal(GameStatus.Top, Status());
            Assert.True(Root("Top").activeSelf);
            Assert.False(GameObject.Find("Retry") != null);
            Click("TopStart");
            Engine.Run(0.5f);
            Assert.Equal(GameStatus.Play, Status());
            Assert.False(Root("Top").activeSelf);
            Assert.NotNull(GameObject.Find("Retry"));
        }

        [Fact]
        public void PlayShowsTheSavedStageAndRetryReloadsIt()
        {
            GameController.Transition = GameController.TransitionType.None;
            // PlayingStageNo picks the prefab (Stage2) and the device calls (L_2), while
            // StageDisplayNo drives the label and the analytics number (SendLevelFail 5).
            Stage(save => { save.Game.PlayingStageNo = 2; save.Game.StageDisplayNo = 5; });
            Assert.Equal(GameStatus.Play, Status());
            Assert.NotNull(GameObject.Find("Stage2(Clone)"));
            Assert.Equal("第5关", GameObject.Find("StageNo").GetComponent<Text>().text);
            Assert.True(DeviceGot("AdAdapter.ShowAd Banner (shown and closed)"));
            Assert.True(DeviceGot("startLevel L_2"));
            // Unity's overloaded == treats a destroyed object as null, so holding this reference
            // and later comparing it to null proves the instance was replaced rather than reused.
            var stage = GameObject.Find("Stage2(Clone)");
            Click("Retry");
            // The second tap checks that a double press still records the failure only once, as
            // the two Single assertions below require.
            Click("Retry");
            Engine.Run(0.5f);
            Assert.True(stage == null);
            Assert.NotNull(GameObject.Find("Stage2(Clone)"));
            Assert.Single(Log, "GAUtility.SendLevelFail 5");
            Assert.Single(Output.ToString().Split('\n'), l => l.Trim() == "[device] failLevel L_2");
        }

        [Fact]
        public void ClearingAStageShowsTheResultAndSavesTheNextOne()
        {
            GameController.Transition = GameController.TransitionType.None;
            Stage();
            CutCaptive();
            // Waits frame by frame for Complete, capped at 300 frames so a stage that never clears
            // fails the assertion instead of hanging.
            for (int i = 0; i < 300 && Status() != GameStatus.Complete; i++) Engine.Step();
            Assert.Equal(GameStatus.Complete, Status());
            Assert.True(Root("Excellect").activeSelf);
            // After 2.5 more seconds the game has moved on from the Complete popup to the Result
            // screen.
            Engine.Run(2.5f);
            Assert.Equal(GameStatus.Result, Status());
            Assert.True(Root("Result").activeSelf);
            Assert.True(GameObject.Find("Rain(Clone)").activeSelf);
            Assert.True(DeviceGot("AdAdapter.ShowAd Insert (shown and closed)"));
            Assert.True(DeviceGot("AdAdapter.ShowAd Native (shown and closed)"));
            Assert.True(DeviceGot("finishLevel L_1"));
            var save = SaveManager.Instance;
            // Clearing stage 1 moves both the stage number and the display number to 2 and adds
            // one to the skin reward count.
            Assert.Equal((2, 2, 1), (save.Game.PlayingStageNo, save.Game.StageDisplayNo, save.Game.AvatarSkin.RewardCount));
            Assert.True(save.GetStageData(GameMode.Normal, 1).IsClear);

            // Restarting and reloading only the start scene shows that the next stage was written
            // to lasting storage, not just held in memory.
            Restart();
            Load(0);
            Assert.Equal(2, SaveManager.Instance.Game.PlayingStageNo);
        }

        /// <summary>Plays stage 1 to its result and presses its start button.</summary>
        void ClearAndGoOn()
        {
            // Eight seconds of frames are enough for the clear to reach the Result screen before
            // its start button is tapped.
            CutCaptive();
            Engine.Run(8);
            Click("ResultStart");
            Engine.Run(0.5f);
        }

        [Fact]
        public void TestPanelPicksTheNextStageOrCloses()
        {
            GameController.Transition = GameController.TransitionType.None;
            Stage();
            var panel = GameObject.Find("TestPanel");
            var input = panel.GetComponentInChildren<InputField>();
            // The number 9 is refused: the field is emptied and the panel stays open, while 1 is
            // taken and closes it.
            input.text = "9";
            Click("TestOK");
            Assert.Equal("", input.text);
            Assert.True(panel.activeSelf);
            input.text = "1";
            Click("TestOK");
            Assert.False(panel.activeSelf);
            CutCaptive();
            Engine.Run(3);
            // After the clear the next stage is still 1 rather than 2, so the number typed into
            // the panel overrides the usual step to the next stage.
            Assert.Equal(1, SaveManager.Instance.Game.PlayingStageNo);

            Restart();
            Stage();
            Click("TestCancel");
            // GameObject.Find skips inactive objects, so the closed panel has to be reached
            // through its parent's transform.
            Assert.False(GameObject.Find("GameTest").transform.Find("TestPanel").gameObject.activeSelf);
        }

        [Fact]
        public void RewardOffersTheFirstSkinAndTheVideoUnlocksIt()
        {
            GameController.Transition = GameController.TransitionType.None;
            Stage();
            ClearAndGoOn();
            Assert.Equal(GameStatus.Reward, Status());
            Assert.True(Root("Reward").activeSelf);
            Assert.NotNull(GameObject.Find("Skin2(Clone)"));
            // The first offer shows no "no thanks" button, so the player can only take the skin.
            Assert.Null(GameObject.Find("RewardNoThanks"));
            Click("RewardGet");
            Engine.Run(0.5f);
            var save = SaveManager.Instance;
            Assert.Equal(2, save.Game.AvatarSkin.EquipNo);
            Assert.Equal(SaveManager.SkinData.StatusType.Unlock, save.GetAvatarData(2).Status);
            Assert.True(GameObject.Find("Page2").activeSelf);
            Assert.Single(Log, "GAUtility.SendRewardNormal 1");
            var stage = GameObject.Find("Stage1(Clone)");
            // A press and release anywhere after the reward page leaves it, and the next stage
            // (Stage2) replaces Stage1.
            Input.SetMouse(0, true, Vector3.zero);
            Engine.Step();
            Input.SetMouse(0, false, Vector3.zero);
            Engine.Run(0.5f);
            Assert.True(stage == null);
            Assert.NotNull(GameObject.Find("Stage2(Clone)"));
        }

        [Fact]
        public void RewardWithoutAVideoGoesOnWithNoThanks()
        {
            GameController.Transition = GameController.TransitionType.None;
            // With IsFirstInvitation set, the offered skin is any one of 2 to 7 rather than always
            // skin 2, and the "no thanks" button only shows up after about three seconds.
            Stage(save => save.Game.AvatarSkin.IsFirstInvitation = true);
            ClearAndGoOn();
            Assert.True(Root("Reward").activeSelf);
            var offered = Root("Reward").GetComponentsInChildren<LansaNo.App.Game.Actor.JointSetter>().Select(j => j.name).Single(n => n.StartsWith("Skin"));
            Assert.Contains(offered, new[] { "Skin2(Clone)", "Skin3(Clone)", "Skin4(Clone)", "Skin5(Clone)", "Skin6(Clone)", "Skin7(Clone)" });
            Engine.Run(3);
            Click("RewardNoThanks");
            Engine.Run(0.5f);
            Assert.NotNull(GameObject.Find("Stage2(Clone)"));
            // Declining leaves the equipped skin at 0.
            Assert.Equal(0, SaveManager.Instance.Game.AvatarSkin.EquipNo);
        }

        [Fact]
        public void BonusStageCageGivesTheSpecialSkin()
        {
            GameController.Transition = GameController.TransitionType.None;
            // Bonus mode with BonusStageNo 101 loads the Bonus1 prefab. The label shows the bonus
            // caption instead of a number, and BonusAvatarNo sets which skin the cage holds.
            Stage(save => { save.Game.PlayingMode = GameMode.Bonus; save.Game.BonusStageNo = 101; save.Game.AvatarSkin.BonusAvatarNo = 8; });
            Assert.NotNull(GameObject.Find("Bonus1(Clone)"));
            Assert.Equal("奖励\n关卡", GameObject.Find("StageNo").GetComponent<Text>().text);
            // This swipe breaks the cage, which raises IsReward at once; the skin icon is enabled
            // a few seconds later.
            Swipe(1.5f, 2.5f, 3.5f, 2.5f);
            Assert.True(UIManager.Instance.IsReward);
            Engine.Run(3);
            Assert.True(GameObject.Find("SkinIcon").GetComponent<Image>().enabled);
            ClearAndGoOn();
            Assert.True(Root("RewardSpecial").activeSelf);
            Click("SpecialGet");
            Engine.Run(0.5f);
            // Taking the special reward equips the bonus avatar 8 and returns the save to Normal
            // mode for the next stage.
            Assert.Equal(8, SaveManager.Instance.Game.AvatarSkin.EquipNo);
            Assert.Equal(GameMode.Normal, SaveManager.Instance.Game.PlayingMode);
        }

        [Fact]
        public void DeathFadesToBlackAndRetriesTheStage()
        {
            GameController.Transition = GameController.TransitionType.None;
            Stage(save => save.Game.PlayingStageNo = 2);
            // This swipe on stage 2 kills the captive, and the game is over about 1.5 seconds
            // later.
            Swipe(-0.5f, 2.5f, 1, 2.5f);
            Engine.Run(1.5f);
            Assert.Equal(GameStatus.GameOver, Status());
            var stage = GameObject.Find("Stage2(Clone)");
            Engine.Run(1.5f);
            // By this point the old stage is either still fading out or already gone; both are
            // accepted because the exact frame where the fade ends can vary.
            Assert.True(FadeManager().IsFading || stage == null);
            Engine.Run(1);
            Assert.True(stage == null);
            Assert.NotNull(GameObject.Find("Stage2(Clone)"));
            Assert.Equal(GameStatus.Play, Status());
            // Analytics gets the display number (1, the default) while the device gets the stage
            // number (L_2), the same split as in the retry test.
            Assert.Single(Log, "GAUtility.SendLevelFail 1");
            Assert.True(DeviceGot("failLevel L_2"));
        }

        static LansaNo.Core.FadeManager FadeManager() => LansaNo.Core.FadeManager.Instance;

        [Fact]
        public void HelpBubbleLeavesOnTheCaptivesRelease()
        {
            GameController.Transition = GameController.TransitionType.None;
            Stage();
            var help = GameObject.Find("Helpme");
            // Layer 0 of the bubble's Animator is in the "Show" state while the captive is still
            // tied.
            Assert.True(help.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Show"));
            CutCaptive();
            Engine.Run(1);
            Assert.False(help.activeSelf);
        }

        [Theory]
        [InlineData(1, false, false)]
        [InlineData(2, true, false)]
        [InlineData(3, true, true)]
        public void ReviewAndSkinHintFollowTheStageNumber(int displayNo, bool unlocker, bool review)
        {
            // Display 1 shows neither item, 2 shows the skin unlocker hint, and from 3 the review
            // prompt also shows.
            GameController.Transition = GameController.TransitionType.None;
            Stage(save => save.Game.StageDisplayNo = displayNo);
            Assert.Equal(unlocker, GameObject.Find("SkinUnlocker").GetComponent<Image>().enabled);
            Assert.Equal(review, UIManager.Instance.IsShowReview);
        }

        /// <summary>Clears the saved stage and returns the save data as Stage.cs leaves it.</summary>
        SaveManager Clear(System.Action<SaveManager> before)
        {
            GameController.Transition = GameController.TransitionType.None;
            Stage(before);
            CutCaptive();
            // Runs until Complete as the clear test does, then one extra frame so that the work
            // that follows Complete has run before the save is read.
            for (int i = 0; i < 300 && Status() != GameStatus.Complete; i++) Engine.Step();
            Engine.Step();
            return SaveManager.Instance;
        }

        [Fact]
        public void LastStageOfTheListStartsANewRound()
        {
            // Stage 2 is the last of the stage list. Clearing it wraps the next stage back to 1
            // and raises Round from 1 to 2, while the display number still goes up, from 3 to 4.
            var save = Clear(s =>
            {
                s.GetStageData(GameMode.Normal, 1).Round = 1;
                s.Game.PlayingStageNo = 2;
                s.Game.StageDisplayNo = 3;
            });
            Assert.Equal(2, save.Game.Round);
            Assert.Equal(1, save.Game.PlayingStageNo);
            Assert.Equal(4, save.Game.StageDisplayNo);
            Assert.Equal(GameMode.Normal, save.Game.PlayingMode);
        }

        [Theory]
        [InlineData(2, true)]
        [InlineData(3, false)]
        public void BonusStageComesEveryIntervalFromItsStart(int displayNo, bool bonus)
        {
            // Clearing display 2 queues bonus stage 101 with avatar 8. Clearing display 3 stays in
            // Normal mode with the unset values -1 and 0.
            var save = Clear(s => s.Game.StageDisplayNo = displayNo);
            Assert.Equal(bonus ? GameMode.Bonus : GameMode.Normal, save.Game.PlayingMode);
            Assert.Equal(bonus ? 8 : -1, save.Game.AvatarSkin.BonusAvatarNo);
            Assert.Equal(bonus ? 101 : 0, save.Game.BonusStageNo);
        }

        [Fact]
        public void InterstitialCountTicksOnEachClearAndResetsAtZero()
        {
            // A count of 2 drops to 1 on a clear. A count that runs out is set back to the
            // configured interval, and that value stays the same after a restart.
            Assert.Equal(1, Clear(s => s.Game.Ad.InterstitialCount = 2).Game.Ad.InterstitialCount);
            Restart();
            var interval = Data.Get().System.AdInterstitialInterval;
            Assert.Equal(interval, Clear(s => s.Game.PlayingStageNo = 1).Game.Ad.InterstitialCount);
            Restart();
            Load(0);
            Assert.Equal(interval, SaveManager.Instance.Game.Ad.InterstitialCount);
        }

        [Theory]
        [InlineData(7, false)]
        [InlineData(8, true)]
        public void InterstitialIsDueWhenItsCountRunsOut(int displayNo, bool due)
        {
            // IsFirstInvitation together with data for skins 2 to 7 keeps a reward from being
            // offered, as the first assertion checks. The interstitial then depends only on the
            // count and the display number.
            Clear(s =>
            {
                s.Game.StageDisplayNo = displayNo;
                s.Game.Ad.InterstitialCount = 1;
                s.Game.AvatarSkin.IsFirstInvitation = true;
                for (int no = 2; no < 8; no++) s.GetAvatarData(no);
            });
            Assert.False(UIManager.Instance.IsReward);
            // The count is 1 in both cases, yet only display 8 makes the ad due, so the display
            // number also decides it and not the count alone.
            Assert.Equal(due, UIManager.IsAds);
        }
    }
}
