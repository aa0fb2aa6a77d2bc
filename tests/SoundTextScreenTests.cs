/*
 * Three fixtures share these tests. SoundTests saves the sound switches and restarts so
 * SoundManager starts with them, then checks effect sources, music fades and silence. TextTests
 * builds one of each text and image setter and checks what the text table gives them.
 * ScreenFittingTests loads each screen adjuster on a design-sized screen and on a tall screen with
 * a reduced safe area, then compares the values the adjusters leave.
 */
using System;
using System.Linq;
using Host;
using LansaNo.App;
using LansaNo.App.Manager;
using LansaNo.App.Presenter;
using LansaNo.Utility;
using LansaNo.Utility.Adjuster;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SoundTests : Play
    {
        /// <summary>The start scene's sound manager, after a start with these saved switches.</summary>
        SoundManager Sound(bool se, bool bgm)
        {
            Load(0);
            SaveManager.Instance.Config.IsSe = se;
            SaveManager.Instance.Config.IsBgm = bgm;
            SaveManager.Instance.Save();
            Restart();
            Load(0);
            return SoundManager.Instance;
        }

        static AudioSource[] Sources(string group) => GameObject.Find(group).GetComponents<AudioSource>();

        [Fact]
        public void SoundEffectsPlayOnFreeSources()
        {
            var sound = Sound(true, true);
            // Only two Cancel effects play at once, so the third call returns -1. The two sources
            // playing are the last two in component order, although the calls returned 0 and 1.
            // After 0.6 s, slot 0 is free again.
            Assert.Equal(0, sound.PlaySe(SoundManager.Se.Cancel));
            Assert.Equal(1, sound.PlaySe(SoundManager.Se.Cancel));
            Assert.Equal(-1, sound.PlaySe(SoundManager.Se.Cancel));
            Assert.Equal(new[] { false, false, true, true }, Sources("Se").Select(s => s.isPlaying));
            Engine.Run(0.6f);
            Assert.Equal(0, sound.PlaySe(SoundManager.Se.Cancel));
        }


        [Fact]
        public void MusicFadesInAndOut()
        {
            var sound = Sound(true, true);
            var bgm = Sources("Bgm").Single();
            sound.PlayBgm(SoundManager.Bgm.Main, 1);
            Engine.Run(0.5f);
            // Halfway through a one-second fade, in either direction, the volume is near half;
            // after stopping, PlayingBgm is -1.
            Assert.InRange(bgm.volume, 0.4f, 0.6f);
            Engine.Run(0.6f);
            Assert.Equal(1f, bgm.volume);

            sound.StopBgm(SoundManager.Bgm.Main, 1);
            Engine.Run(0.5f);
            Assert.InRange(bgm.volume, 0.4f, 0.6f);
            Engine.Run(0.6f);
            Assert.False(bgm.isPlaying);
            Assert.Equal(-1, sound.PlayingBgm);

            // Played at once into a slot whose fade is still running.
            sound.PlayBgm(SoundManager.Bgm.Main, 1);
            sound.StopBgm(SoundManager.Bgm.Main, 1);
            // A zero-length play straight after a fading stop leaves the music playing once the
            // stop's second has passed.
            sound.PlayBgm(SoundManager.Bgm.Main, 0);
            Engine.Run(1.1f);
            Assert.True(bgm.isPlaying);
            sound.StopBgm(SoundManager.Bgm.Main, 1);
            sound.PlayBgm(SoundManager.Bgm.Main, 1);
            // In the same way, a zero-length stop and play after a fading play ends at full
            // volume.
            sound.StopBgm(SoundManager.Bgm.Main, 0);
            sound.PlayBgm(SoundManager.Bgm.Main, 0);
            Engine.Run(1.1f);
            Assert.True(bgm.isPlaying);
            Assert.Equal(1f, bgm.volume);
        }

        [Fact]
        public void SoundStaysSilentWhenSwitchedOff()
        {
            var sound = Sound(false, false);
            // With effects off, PlaySe returns -1 and plays nothing. With music off, the track
            // still plays, at volume 0.
            Assert.Equal(-1, sound.PlaySe(SoundManager.Se.Decide));
            Assert.DoesNotContain(Sources("Se"), s => s.isPlaying);
            sound.PlayBgm(SoundManager.Bgm.Main, 0);
            Engine.Run(0.5f);
            var bgm = Sources("Bgm").Single();
            Assert.True(bgm.isPlaying);
            Assert.Equal(0f, bgm.volume);
        }
    }

    public class TextTests : Play
    {
        [Fact]
        public void TextsComeFromTheTableForTheRunningLanguage()
        {
            Engine.RegisterScene("Texts", -1, () =>
            {
                Scenes.TextData(null);
                // One of each setter: TextSetter and GameLanguage name a table key, and
                // ImageSetter holds one sprite per language.
                Build.Ui("Label", null, typeof(Text), typeof(TextSetter)).GetComponent<TextSetter>().Set("_VariableName", "Common_Ok");
                Build.Go("Sign", null, typeof(TextMesh), typeof(GameLanguage)).GetComponent<GameLanguage>().Set("isTextMesh", true).Set("name", "StageNo");
                Build.Go("Banner", null, typeof(TMPro.TextMeshPro), typeof(GameLanguage)).GetComponent<GameLanguage>().Set("isTextMeshPro", true).Set("name", "Bonus");
                Build.Ui("Flag", null, typeof(Image), typeof(ImageSetter)).GetComponent<ImageSetter>()
                    .Set("_Sprite_cn", new Sprite { name = "cn" }).Set("_Sprite_en", new Sprite { name = "en" });
            });
            UnityEngine.SceneManagement.SceneManager.LoadScene("Texts");
            Engine.Step();

            Assert.Equal("第{x}关", TextData.Get("StageNo"));
            Assert.Equal("奖励\n关卡", TextData.Get("Bonus"));
            // A key that is not in the table gives an empty string rather than failing.
            Assert.Equal("", TextData.Get("NoSuchKey"));
            Assert.Equal("确定", GameObject.Find("Label").GetComponent<Text>().text);
            Assert.Equal("第{x}关", GameObject.Find("Sign").GetComponent<TextMesh>().text);
            Assert.Equal("奖励\n关卡", GameObject.Find("Banner").GetComponent<TMPro.TextMeshPro>().text);
            // The cn sprite is picked, matching the language of the texts above.
            Assert.Equal("cn", GameObject.Find("Flag").GetComponent<Image>().sprite.name);
        }
    }

    public class ScreenFittingTests : Play
    {
        /// <summary>Each adjuster on its own object, read back after the first frame.</summary>
        static float[] Fit(int width, int height, Rect safeArea)
        {
            // Each call resets the engine and re-registers the scenes. It then sets the screen
            // size and safe area before loading, so the adjusters see them when they start.
            Engine.Reset();
            Scenes.Register();
            Screen.width = width;
            Screen.height = height;
            Screen.safeArea = safeArea;
            Engine.RegisterScene("Fit", -1, () =>
            {
                Build.Ui("Canvas", null, typeof(CanvasScaler), typeof(CanvasAspectSetter)).GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
                Build.Ui("Header", null, typeof(HeaderSetter)).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 500);
                Build.Ui("Top", null, typeof(SafeAreaSetter)).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 400);
                Build.Ui("Panel", null, typeof(SafeAreaSetter)).GetComponent<SafeAreaSetter>().Set("_IsScaling", true);
                Build.Ui("Footer", null, typeof(AnchorFooter));
                Build.Go("Board", null, typeof(AspectScaler));
                Build.Go("Camera", null, typeof(Camera), typeof(CameraSize)).GetComponent<Camera>().orthographic = true;
            });
            UnityEngine.SceneManagement.SceneManager.LoadScene("Fit");
            Engine.Run(0.1f);
            RectTransform Rect(string name) => GameObject.Find(name).GetComponent<RectTransform>();
            // The values, in order: canvas match, header height and y, top y, panel height, footer
            // y, board scale and camera size.
            return new[]
            {
                GameObject.Find("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight,
                Rect("Header").sizeDelta.y, Rect("Header").anchoredPosition.y,
                Rect("Top").anchoredPosition.y, Rect("Panel").sizeDelta.y,
                Rect("Footer").anchoredPosition.y,
                GameObject.Find("Board").transform.localScale.x,
                GameObject.Find("Camera").GetComponent<Camera>().orthographicSize,
            };
        }

        [Fact]
        public void AdjustersFollowTheScreensShape()
        {
            var design = Fit(640, 1136, new Rect(0, 0, 640, 1136));
            // On the 640 by 1136 screen with a full safe area, the values are the baselines that
            // the tall case is measured against.
            Assert.Equal(new[] { 1f, 100, 500, 400, 100, 250, 1, 5 }, design);

            // The tall screen leaves 2436 - 102 - 2256 = 78 px above the safe area and 102 px
            // below. At 640 canvas units across 1125 px, these come to about 44 and 58 units. So
            // the header grows by the top inset and moves down half of it, the top moves down by
            // it, and the panel loses both insets.
            var tall = Fit(1125, 2436, new Rect(0, 102, 1125, 2256));
            Assert.Equal(0f, tall[0]);
            Assert.Equal(100 + 44, tall[1]);
            Assert.Equal(500 - 22, tall[2]);
            Assert.Equal(400 - 44, tall[3]);
            Assert.Equal(100 - 44 - 58, tall[4]);
            // The canvas now matches width, and the footer, board scale and camera size all grow
            // past their design values.
            Assert.True(tall[5] > 250);
            Assert.True(tall[6] > 1);
            Assert.True(tall[7] > 5);
        }
    }
}
