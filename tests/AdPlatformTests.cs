/*
 * Drives the ad, analytics and back-key code through the Android ad switches, then reads back what
 * reached the device by scanning the captured output for "[device] " lines. Each test sets a
 * switch such as Android.Ads.Ready, Watched, OpenInLevel or SupportExit. It then runs the engine
 * briefly so delayed callbacks fire, and asserts on callbacks, sound mute state, time scale and
 * device lines. Static flags changed by a test are put back before it ends, either in a finally or
 * by setting them again.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using LansaNo.App.Presenter;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Ads, analytics, the back key and the platform glue, through the Android stand-in.</summary>
    public class AdPlatformTests : Play
    {
        /// <summary>
        /// Matches whole trimmed lines only, so "openAd level_fail" does not count as seen when
        /// only the longer "isAdBeOpenInLevel level_fail 3 -&gt; False" line was printed. Output
        /// accumulates over the whole test, so once a line is seen it stays seen.
        /// </summary>
        bool DeviceGot(string call) => Output.ToString().Split('\n').Any(l => l.Trim() == "[device] " + call);

        /// <summary>
        /// Creates an ADManager plus a looping, playing AudioSource, giving the ad code a sound to
        /// mute while an ad plays; the mute asserts read the returned source.
        /// </summary>
        static AudioSource PlayingSound()
        {
            new GameObject("ADManager", typeof(ADManager));
            var audio = new GameObject("Music", typeof(AudioSource)).GetComponent<AudioSource>();
            audio.loop = true;
            audio.Play();
            return audio;
        }

        [Fact]
        public void RewardedVideoReportsReadyAndPlayedAndGivesTheSoundBack()
        {
            var audio = PlayingSound();
            // Turning the static test-ad flag off sends videos down the device path; the finally
            // restores it so the change does not leak into other tests.
            GameTest.isTestAd = false;
            try
            {
                var video = new MyAD_Video("test_reward");
                var ready = new List<bool>();
                var played = new List<bool>();
                video.SetCallback(r => ready.Add(r), p => played.Add(p));
                // CheckReady reports through the ready callback only once the engine runs, hence
                // the 0.1 s run before the assert.
                video.CheckReady();
                Engine.Run(0.1f);
                Assert.Equal(new[] { true }, ready);

                video.ShowAD();
                // The mute happens inside ShowAD itself, before the device answers.
                Assert.True(audio.mute);
                Engine.Run(0.1f);
                Assert.True(DeviceGot("AdAdapter.ShowAd RewardVideo (watched to the end)"));
                Assert.Equal(new[] { true }, played);
                Assert.False(audio.mute);

                // A video closed early reports false to the played callback, and the sound is
                // still unmuted afterwards.
                Android.Ads.Watched = false;
                video.ShowAD();
                Engine.Run(0.1f);
                Assert.Equal(new[] { true, false }, played);
                Assert.False(audio.mute);

                // With no ad ready, CheckReady reports false and ShowAD still answers false
                // through the played callback, so played grows to three entries.
                Android.Ads.Ready = false;
                video.CheckReady();
                video.ShowAD();
                Engine.Run(0.1f);
                Assert.Equal(new[] { true, false }, ready);
                Assert.Equal(new[] { true, false, false }, played);
                Assert.False(video.isReady);

                // OpenAdVideo reports twice here, true then false. The sound was muted by hand
                // beforehand and is still muted afterwards.
                var handled = new List<bool>();
                audio.mute = true;
                Android.Ads.Ready = true;
                ADUtils.OpenAdVideo("test_reward", m => handled.Add(m));
                Engine.Run(0.1f);
                Assert.Equal(new[] { true, false }, handled);
                Assert.True(audio.mute);
            }
            finally { GameTest.isTestAd = true; }
        }

        [Fact]
        public void AdsReachTheDeviceAsTheirKind()
        {
            // Banner, insert and native ads each reach the device adapter, and each logged line
            // names its own kind.
            MyAD_Banner.ShowAD("banner");
            ADUtils.OpenAd("Insert");
            ADUtils.OpenAd("Native");
            Assert.True(DeviceGot("AdAdapter.ShowAd Banner (shown and closed)"));
            Assert.True(DeviceGot("AdAdapter.ShowAd Insert (shown and closed)"));
            Assert.True(DeviceGot("AdAdapter.ShowAd Native (shown and closed)"));

            // A plaque with level -1 goes straight to openAd. With a level, the device is first
            // asked isAdBeOpenInLevel, and openAd follows only when it answers True.
            Android.Ads.OpenInLevel = false;
            MyAD_Plaque.ShowAD("exit_game", -1);
            Assert.True(DeviceGot("openAd exit_game"));
            MyAD_Plaque.ShowAD("level_fail", 3);
            Assert.True(DeviceGot("isAdBeOpenInLevel level_fail 3 -> False"));
            Assert.False(DeviceGot("openAd level_fail"));
            Android.Ads.OpenInLevel = true;
            MyAD_Plaque.ShowAD("level_fail", 3);
            Assert.True(DeviceGot("openAd level_fail"));
        }

        [Fact]
        public void LevelAnalyticsReachTheDevice()
        {
            // The second argument true switches the logged prefix from L_ to S_. Level_Succ and
            // Level_Fail take no number and report the level last entered.
            GameTJ.Level_Enter(3);
            GameTJ.Level_Succ();
            GameTJ.Level_Enter(2, true);
            GameTJ.Level_Fail();
            Assert.True(DeviceGot("startLevel L_3"));
            Assert.True(DeviceGot("finishLevel L_3"));
            Assert.True(DeviceGot("startLevel S_2"));
            Assert.True(DeviceGot("failLevel S_2"));
        }

        /// <summary>
        /// Holds the key down for one engine step and releases it on the next, so a key-down check
        /// sees a single press.
        /// </summary>
        static void Key(KeyCode key)
        {
            UnityEngine.Input.SetKey(key, true);
            Engine.Step();
            UnityEngine.Input.SetKey(key, false);
            Engine.Step();
        }

        [Fact]
        public void BackKeyOpensTheExitPanel()
        {
            // Builds the exit scene: an EventSystem for taps, and an Exit component whose private
            // fields hold a hidden panel with Yes and No buttons.
            Engine.RegisterScene("Exit", -1, () =>
            {
                Build.Go("EventSystem", null, typeof(EventSystem));
                var exit = Build.Ui("Exit", null, typeof(Exit)).GetComponent<Exit>();
                var panel = Build.Ui("Panel", exit.transform);
                exit.Set("root", panel).Set("_BtnYes", Build.Ui("Yes", panel.transform, typeof(Button)).GetComponent<Button>())
                    .Set("_BtnNo", Build.Ui("No", panel.transform, typeof(Button)).GetComponent<Button>());
                panel.SetActive(false);
            });
            UnityEngine.SceneManagement.SceneManager.LoadScene("Exit");
            // After 1.5 s of running, the scene has asked the device to enable the back key.
            Engine.Run(1.5f);
            Assert.True(DeviceGot("SetKeyEnable"));
            Key(KeyCode.Escape);
            var panel = GameObject.Find("Panel");
            Assert.NotNull(panel);
            // Opening the panel pauses the game with time scale 0; No hides it and restores 1.
            Assert.Equal(0f, Time.timeScale);

            EventSystem.Tap(GameObject.Find("No"));
            Assert.False(panel.activeSelf);
            Assert.Equal(1f, Time.timeScale);

            // With SupportExit on, both presses leave the panel hidden, and after the 1.5 s wait
            // the device has received openExitGame.
            Android.Ads.SupportExit = true;
            Key(KeyCode.Escape);
            Assert.False(panel.activeSelf);
            Engine.Run(1.5f);
            Key(KeyCode.Escape);
            Assert.True(DeviceGot("openExitGame"));
            Assert.False(panel.activeSelf);

            // With SupportExit off the panel opens again. Yes both sends ApplicationExit to the
            // device and asks the engine to quit.
            Android.Ads.SupportExit = false;
            Engine.Run(1.5f);
            Key(KeyCode.Escape);
            EventSystem.Tap(GameObject.Find("Yes"));
            Assert.True(DeviceGot("ApplicationExit"));
            Assert.True(Engine.QuitRequested);
        }
    }
}
