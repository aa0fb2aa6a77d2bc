/*
 * Tests for the share screen, the animation and debug helpers, camera shake, shine effects and ID
 * handout, each run in the test host. Most tests build their objects in code, step the engine a
 * frame or a set time, and then check state or the device log in Output. Objects that need private
 * fields filled before they start are built inactive, given their values with Set, and only then
 * switched on.
 */
using System.IO;
using System.Linq;
using Host;
using LansaNo.App.Effect;
using LansaNo.App.Manager;
using LansaNo.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The share screen, the debug tools and the loose helpers.</summary>
    public class HelperTests : Play
    {
        /// <summary>A share screen as a game screen would make one of ShareBase.</summary>
        class ShareScreen : ShareBase
        {
            public void Share(string message, bool image, UnityAction done) => Twitter(message, image, done);
            public void Shot(UnityAction<Sprite> done) => CreateScreenShot(done);
            public void Render(Sprite sprite, UnityAction done) => CreateShareImage(sprite, done);
            public void Save(UnityAction done) => SavePicture(done);
        }

        [Fact]
        public void ShareScreenWritesTheImageSharesItAndSavesIt()
        {
            // The screenshot and render steps need a main camera in the scene.
            Scenes.MainCamera();
            // The render asset holds a camera and an Image named Item, the parts the share image
            // is built from.
            var render = Engine.Asset("ShareRender", r => { Build.Go("Camera", r.transform, typeof(Camera)); Build.Ui("Item", r.transform, typeof(Image)); });
            var go = new GameObject("Share");
            // Keeping the object inactive delays Awake and OnEnable until the render prefab field
            // is set.
            go.SetActive(false);
            var share = go.AddComponent<ShareScreen>().Set("_PrefabCanvasShareRender", render);
            go.SetActive(true);
            Engine.Step();
            // The screenshot is expected at this path, and the image share later reports the same
            // path.
            var path = Path.Combine(Application.persistentDataPath, "images", "share.png");
            Sprite shot = null;
            share.Shot(s => shot = s);
            Engine.Step();
            // The expected screenshot height is a fixed value, and the file must begin with the
            // given leading bytes.
            Assert.Equal(1136 - 170, shot.texture.height);
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(path).Take(4));

            var rendered = false;
            share.Render(shot, () => rendered = true);
            Engine.Step();
            Assert.True(rendered);
            // Once rendering is done, no instance of the render asset is left in the scene.
            Assert.Null(GameObject.Find("ShareRender(Clone)"));

            var shared = 0;
            // The first share attaches the image and the second sends text only, so the first
            // device line ends with the path and the second ends right after the message.
            share.Share("Come and play", true, () => shared++);
            share.Share("Again", false, () => shared++);
            Engine.Run(0.1f);
            Assert.Contains("[device] ShareTwitter Come and play " + path, Output.ToString());
            Assert.Contains("[device] ShareTwitter Again" + System.Environment.NewLine, Output.ToString());
            // Within 0.1 seconds, only one of the two completion callbacks has run.
            Assert.Equal(1, shared);

            var saved = false;
            share.Save(() => saved = true);
            Engine.Step();
            Assert.True(saved);
            // Saving reports a path of its own, directly under persistentDataPath, which differs
            // from the share path.
            Assert.Contains("[device] SaveImage " + Path.Combine(Application.persistentDataPath, "save.png"), Output.ToString());
        }

        /// <summary>
        /// Builds an Animator whose controller has one looping Idle state and the given parameters,
        /// so that the helpers have a controller to write to.
        /// </summary>
        static Animator Animated(GameObject go, params (string name, AnimatorControllerParameterType type)[] parameters)
        {
            var anim = go.AddComponent<Animator>();
            var controller = new AnimatorController { states = { new AnimatorState { name = "Idle", loop = true } } };
            foreach (var (name, type) in parameters) controller.parameters.Add(new AnimatorControllerParameter { name = name, type = type });
            anim.runtimeAnimatorController = controller;
            return anim;
        }

        [Fact]
        public void AnimationHelpersSetTheirParameters()
        {
            var go = new GameObject("Model");
            var anim = Animated(go);
            // Both helpers act on the Animator on the same object, so they are added after
            // Animated.
            go.AddComponent<KillSwitch>();
            go.AddComponent<AnimSpeed>();
            var control = go.AddComponent<AnimationControl>();
            Engine.Step();
            // After one frame the speed has been set to a value between 0.5 and 1.5.
            Assert.InRange(anim.speed, 0.5f, 1.5f);
            Assert.False(anim.GetBool("isDead"));
            // Holding Alpha1 for a frame sets isDead.
            UnityEngine.Input.SetKey(KeyCode.Alpha1, true);
            Engine.Step();
            Assert.True(anim.GetBool("isDead"));

            // Setting Walk after Run clears Run, so at most one of these named bools is true at a
            // time.
            control.SetAnimation("Run");
            control.SetAnimation("Walk");
            Assert.False(anim.GetBool("Run"));
            Assert.True(anim.GetBool("Walk"));
            control.SetAnimationIdle();
            Assert.False(anim.GetBool("Walk"));
            // Asked for 3 death animations, the helper picks a Death index from 0 to 2.
            control.SetDeathAnimation(3);
            Assert.InRange(anim.GetInteger("Death"), 0, 2);
        }

        [Fact]
        public void DeathButtonsStackUpTheList()
        {
            var list = Build.Ui("List", null);
            // Inactive until count and button are set, so the control uses both when it starts.
            list.SetActive(false);
            var control = list.AddComponent<DeathButtonControl>();
            control.countOfAnimations = 3;
            var button = Build.Ui("Death", null, typeof(Button)).GetComponent<Button>();
            button.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 50);
            control.button = button;
            list.SetActive(true);
            Engine.Step();
            // Three animations give three button copies, each placed 50 above the last, matching
            // the button's height of 50.
            Assert.Equal(new[] { 115f, 165f, 215f }, list.GetComponentsInChildren<Button>().Select(b => b.GetComponent<RectTransform>().anchoredPosition.y));
        }

        [Fact]
        public void ShakeMovesTheCameraAndPutsItBack()
        {
            var cam = Scenes.MainCamera();
            var place = new Vector3(1, 2, -10);
            cam.transform.position = place;
            var shake = new GameObject("Shaker", typeof(PeriodicShake)).GetComponent<PeriodicShake>();
            // The test flag makes the shaker shake on its own, so the camera is already off its
            // place after 0.2 seconds, but by less than 0.2.
            shake.test = true;
            Engine.Run(0.2f);
            Assert.NotEqual(place, cam.transform.position);
            Assert.True((cam.transform.position - place).magnitude < 0.2f);
            shake.PlayShake();
            Engine.Run(0.6f);
            // The shake played by hand ends within 0.6 seconds and puts the camera back on its
            // exact start position.
            Assert.Equal(place, cam.transform.position);
        }

        [Fact]
        public void ShineMovesAcrossSpriteAndImage()
        {
            var sprite = new GameObject("Sprite", typeof(MeshFilter), typeof(MeshRenderer));
            sprite.SetActive(false);
            // MainTex is set while the object is inactive, so the mesh is built from this 4 by 4
            // sprite when it is enabled.
            sprite.AddComponent<Shiny>().MainTex = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            sprite.SetActive(true);
            var image = Build.Ui("Image", null, typeof(Image), typeof(ShinyUI));
            Engine.Run(0.05f);
            var mesh = sprite.GetComponent<MeshFilter>().sharedMesh;
            Assert.Equal(4, mesh.vertices.Length);
            // The shine is read from uv2 on the sprite mesh and from uv1 on the first UI vertex,
            // and both must change between the two sample times.
            var before = mesh.uv2.Select(v => v.y).ToArray();
            var ui = image.GetComponent<Image>().Mesh;
            var vertex = new UIVertex();
            ui.PopulateUIVertex(ref vertex, 0);
            var uiBefore = vertex.uv1.y;
            Engine.Run(0.3f);
            Assert.NotEqual(before, mesh.uv2.Select(v => v.y).ToArray());
            image.GetComponent<Image>().Mesh.PopulateUIVertex(ref vertex, 0);
            Assert.NotEqual(uiBefore, vertex.uv1.y);
        }

        [Fact]
        public void DevelopSystemLeavesAndIdsCountUp()
        {
            var develop = new GameObject("Develop", typeof(LansaNo.Develop.DevelopSystem));
            var ids = new GameObject("Ids", typeof(IdentificationManager)).GetComponent<IdentificationManager>();
            Engine.Step();
            // Unity's overloaded equality makes a destroyed object compare equal to null, so this
            // passes once DevelopSystem has removed itself.
            Assert.True(develop == null);
            // IDs are handed out from 1 and go up by one on each call.
            Assert.Equal(new[] { 1, 2, 3 }, new[] { ids.GetID(), ids.GetID(), ids.GetID() });
        }
    }
}
