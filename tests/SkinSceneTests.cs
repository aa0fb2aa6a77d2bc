/*
 * Opens the Skin scene over the stage from its title. The tests check paging, item states,
 * equipping and its persistence, the video unlock, and the return to play. OpenSkins sets the Top
 * transition, adds two normal stages plus any save edits a test passes in, taps TopSkin and waits
 * a second for the scene.
 */
using System.Linq;
using LansaNo.App.Manager;
using LansaNo.App.Presenter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SceneManagement = UnityEngine.SceneManagement;

namespace Tests
{
    /// <summary>The Skin scene, opened from the stage's title.</summary>
    public class SkinSceneTests : StageScenePlay
    {
        /// <summary>The stage on its title, and the Skin scene opened over it.</summary>
        void OpenSkins(System.Action<SaveManager> save = null)
        {
            GameController.Transition = GameController.TransitionType.Top;
            // Two saved stages keep the title on screen; with at most one, the controller goes
            // straight to play, as the title-skip test shows.
            Stage(s => { s.GetStageData(GameMode.Normal, 1); s.GetStageData(GameMode.Normal, 2); save?.Invoke(s); });
            Click("TopSkin");
            Engine.Run(1);
        }

        /// <summary>
        /// Finds the one item whose data number matches; Single fails if there are none or several.
        /// </summary>
        static SkinItem Item(int no) => Object.FindObjectsOfType<SkinItem>().Single(i => i.Data.No == no);
        static bool Shown(SkinItem item, string part) => item.transform.Find(part).gameObject.activeSelf;
        static float VideoAlpha => GameObject.Find("SkinVideo").GetComponent<Image>().color.a;
        static float ContentX => GameObject.Find("Content").GetComponent<RectTransform>().anchoredPosition.x;

        [Fact]
        public void SkinsArePagedAndTheEquippedPageComesFirst()
        {
            // Equipping 7 opens on the second of two pages, with Content 620 units to the left,
            // the video hidden and the second page icon marked. Tapping item 1 scrolls back to 0
            // and shows the video.
            OpenSkins(s => { s.Game.AvatarSkin.EquipNo = 7; s.GetAvatarData(7); });
            Assert.Equal(2, SceneManagement.SceneManager.sceneCount);
            Assert.Equal(2, GameObject.Find("PageIcons").transform.childCount);
            Assert.Equal(2, Object.FindObjectsOfType<PageItem>().Length);
            Assert.Equal(-620f, ContentX, 0);
            Assert.Equal(0f, VideoAlpha);
            Assert.True(GameObject.Find("PageIcons").transform.GetChild(1).GetChild(0).gameObject.activeSelf);

            Click("SkinButton", Item(1));
            Engine.Run(1);
            Assert.Equal(0f, ContentX, 0);
            Assert.Equal(1f, VideoAlpha);
        }

        [Fact]
        public void OwnedSkinsEquipAndLockedOnesShowTheirLock()
        {
            // Owning skin 3 shows its Unlock part. Skin 4 shows only its lock, with no button;
            // skin 8 is special; and skin 0 starts active.
            OpenSkins(s => s.GetAvatarData(3));
            Assert.True(Shown(Item(0), "Active"));
            Assert.True(Shown(Item(3), "Unlock"));
            Assert.False(Shown(Item(4), "Unlock"));
            Assert.True(Shown(Item(4), "Lock"));
            Assert.False(Shown(Item(4), "SkinButton"));
            Assert.True(Shown(Item(8), "Special"));

            Click("SkinButton", Item(3));
            Engine.Step();
            // Equipping saves at once: one frame later the number is stored and the Active mark
            // has moved, and the choice survives a restart.
            Assert.Equal(3, SaveManager.Instance.Game.AvatarSkin.EquipNo);
            Assert.True(Shown(Item(3), "Active"));
            Assert.False(Shown(Item(0), "Active"));
            Restart();
            Load(0);
            Assert.Equal(3, SaveManager.Instance.Game.AvatarSkin.EquipNo);
        }

        static void Click(string name, SkinItem item) => Assert.True(UnityEngine.EventSystems.EventSystem.Tap(item.transform.Find(name).gameObject));

        [Fact]
        public void VideoUnlocksOneSkinEvenAfterSeveralVisits()
        {
            OpenSkins();
            // After two extra visits, one video tap unlocks exactly one skin numbered 2 to 7,
            // equips it and counts one reward.
            for (int i = 0; i < 2; i++)
            {
                Click("SkinBack");
                Engine.Run(1);
                Click("TopSkin");
                Engine.Run(1);
            }
            Assert.True(GameObject.Find("SkinVideo").activeSelf);
            Click("SkinVideo");
            Engine.Run(0.5f);
            var save = SaveManager.Instance;
            var video = save.Game.AvatarSkin.Skins.Where(s => s.No >= 2 && s.No < 8).ToList();
            Assert.Single(video);
            Assert.Equal(video[0].No, save.Game.AvatarSkin.EquipNo);
            var worn = GameObject.Find("Stage").GetComponentInChildren<LansaNo.App.Game.Actor.SkinChanger>(true).GetComponentInChildren<SkinnedMeshRenderer>(true);
            // The stage avatar wears that skin's material.
            Assert.Equal("Skin" + video[0].No, worn.materials.Single().name);
            Assert.Null(worn.materials.Single().shader);
            Assert.Equal(1, save.Game.AvatarSkin.GARandomRewardCount);
            Assert.Single(Log, "GAUtility.SendRewardRandom 1");
        }

        [Fact]
        public void BackReturnsToTheStageWhichPlaysInTheEquippedSkin()
        {
            OpenSkins(s => { s.GetAvatarData(2).Status = SaveManager.SkinData.StatusType.Unlock; s.Game.AvatarSkin.EquipNo = 2; });
            var stage = GameObject.Find("Stage");
            // The stage's canvas is hidden while the Skin scene is open. After returning, the
            // canvas is back and input is on.
            Assert.False(stage.transform.Find("Canvas").gameObject.activeSelf);
            Click("SkinButton", Item(0));
            Engine.Step();
            Click("SkinBack");
            Engine.Run(1);
            Assert.Equal(1, SceneManagement.SceneManager.sceneCount);
            Assert.Equal("Stage", SceneManagement.SceneManager.GetSceneAt(0).name);
            Assert.True(stage.transform.Find("Canvas").gameObject.activeSelf);
            Assert.True(stage.GetComponentInChildren<UnityEngine.EventSystems.EventSystem>().enabled);
            Click("TopStart");
            Engine.Run(0.5f);
            Assert.Equal(GameStatus.Play, Status());

            // After the swipe and eight seconds the round reaches Result, and the captive's root
            // joint is skin 0, chosen before returning.
            Swipe(-2, 2.5f, -0.4f, 2.5f);
            Engine.Run(8);
            Assert.Equal(GameStatus.Result, Status());
            var captive = Object.FindObjectOfType<LansaNo.App.Game.Actor.SkinChanger>().gameObject;
            Assert.Equal("Skin0(Clone)", LansaNo.App.Game.Actor.JointSetter.GetJoint(captive, LansaNo.App.Game.Actor.JointName.Root).name);
            Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
        }
    }
}
