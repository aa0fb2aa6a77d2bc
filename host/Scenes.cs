using System;
using Object = UnityEngine.Object;
using System.IO;
using System.Reflection;
using UnityEngine;
using LansaNo.App.Manager;
using LansaNo.App.Game.Rope;
using LansaNo.App.Scene;
using LansaNo.Data;
using LansaNo.Touch;
using LansaNo.Core;
using LansaNo.Utility;

namespace Host
{
    /// <summary>
    /// The build's scenes and assets, in their plainest working form: what the Unity project's scene
    /// and prefab files would hold, built from the game's own components.
    /// </summary>
    public static class Scenes
    {
        /// <summary>The project's user layers (its tag manager settings).</summary>
        static readonly string[] Layers = { "Rope", "Human", "IgnoreHuman", "HumanColl", "IgnoreRope", "Enemy", "EnemyZone", "HumanEnemy", "Detection", "Shell", "Gimmick", "Cage" };

        /// <summary>Registers the layers, the scenes of the build and the assets they load.</summary>
        public static void Register()
        {
            Data.Forget();
            for (int i = 0; i < Layers.Length; i++) LayerMask.Define(Layers[i], 8 + i);
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Rope"), LayerMask.NameToLayer("Rope"));
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Rope"), LayerMask.NameToLayer("Human"));
            Engine.RegisterResource("Rope/Rope", RopePrefab);
            Engine.RegisterResource("Rope/Chain", ChainPrefab);
            Engine.RegisterScene("Init", 0, BuildInit);
            Engine.RegisterScene("Stage", 1, BuildStage);
            Engine.RegisterScene("Skin", 2, () => Screens.Skin(Data.Get()));
        }

        /// <summary>Build index 0: the camera, the Init object that checks the signature, and the objects
        /// kept with DontDestroyOnLoad for the scenes after it: save data, sound, fades, the ad
        /// receiver (named as the native plugin calls it) and the test panel.</summary>
        static void BuildInit()
        {
            MainCamera();
            new GameObject("Init", typeof(Init));
            new GameObject("SaveManager", typeof(SaveManager));
            SoundManager(null);
            new GameObject("FadeManager", typeof(FadeManager));
            new GameObject("ADManager", typeof(ADManager));
            GameTest();
        }

        /// <summary>The stage-jump panel, shown, as its scene holds it.</summary>
        static void GameTest()
        {
            var test = Build.Ui("GameTest", null);
            test.SetActive(false);
            var panel = Build.Ui("TestPanel", test.transform);
            test.AddComponent<GameTest>().Set("root", panel)
                .Set("_TextFps", Build.Ui("Fps", panel.transform, typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>())
                .Set("inputStageNo", Build.Ui("StageNoInput", panel.transform, typeof(UnityEngine.UI.InputField)).GetComponent<UnityEngine.UI.InputField>())
                .Set("btnOK", Build.Ui("TestOK", panel.transform, typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>())
                .Set("btnCancel", Build.Ui("TestCancel", panel.transform, typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>());
            test.SetActive(true);
        }

        /// <summary>Build index 1: the stage scene: its managers, and the Stage with its camera, input,
        /// cutter and screens; Stage.Start puts the stage prefab under it.</summary>
        static void BuildStage()
        {
            var data = Data.Get();
            new GameObject("GameController", typeof(GameController));
            new GameObject("SceneManager", typeof(LansaNo.App.Manager.SceneManager));
            new GameObject("UIManager", typeof(UIManager));
            Prefabs.EffectManager(null);
            Build.Go("ResourceManager", null, typeof(ResourceManager)).GetComponent<ResourceManager>().Set("_DataBg", data.Bg).ShaderBurnt = Shader.Find("Burnt");
            TextData(null);
            Screens.Stage(data);
        }

        /// <summary>The cutter: drags on the z = 0 plane, with its trail.</summary>
        public static void Cutter(Transform parent = null)
        {
            var go = Build.Go("Cutter", parent, typeof(DragPerspective), typeof(Cutter));
            go.GetComponent<DragPerspective>().Set("_PlaneNormal", Vector3.back);
            var trail = Build.Go("Trail", go.transform, typeof(TrailRenderer));
            go.GetComponent<Cutter>().Set("_Trail", trail);
        }

        /// <summary>Resources "Rope/Rope": a rope's root, kinematic until a cut sets a part loose.</summary>
        static GameObject RopePrefab() => Engine.Asset("Rope", go =>
        {
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>().materials = new[] { new Material((Shader)null) };
            go.AddComponent<RopeRenderer>();
            go.AddComponent<Rope>().Set("_ChainWaveRange", new MinMaxDataFloat { Min = 0, Max = 0.05f });
        });

        /// <summary>Resources "Rope/Chain": one link, on the Rope layer that the cutter looks for.</summary>
        static GameObject ChainPrefab() => Engine.Asset("Chain", go =>
        {
            go.layer = LayerMask.NameToLayer("Rope");
            go.AddComponent<Rigidbody>();
            go.AddComponent<HingeJoint>().useLimits = true;
            go.AddComponent<SphereCollider>().radius = 0.1f;
            go.AddComponent<RopeChain>();
        });

        public static Camera MainCamera(Transform parent = null)
        {
            var go = Build.Go("Main Camera", parent);
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0, 0, -10);
            return go.AddComponent<Camera>();
        }
    
        /// <summary>The text table (Content/Text.json), as the TextAsset TextData reads.</summary>
        public static TextAsset TextTable() => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Content", "Text.json"))) { name = "Text" };

        /// <summary>The text table's holder.</summary>
        public static TextData TextData(Transform parent) => Build.Go("TextData", parent, typeof(TextData)).GetComponent<TextData>().Set("_Json", TextTable());

        /// <summary>The sound manager with its pools (as SoundManager.Se and Bgm name them) of blank clips, and a straight fade curve.</summary>
        public static LansaNo.App.Manager.SoundManager SoundManager(Transform parent)
        {
            var go = Build.Go("SoundManager", parent);
            go.SetActive(false);
            var sound = go.AddComponent<LansaNo.App.Manager.SoundManager>();
            sound.Set("_BgmCurve", AnimationCurve.Linear(0, 0, 1, 1));
            sound.Set("_PoolSe", Pools(Enum.GetNames(typeof(LansaNo.App.Manager.SoundManager.Se)), 2, false, 0.5f));
            sound.Set("_PoolBgm", Pools(Enum.GetNames(typeof(LansaNo.App.Manager.SoundManager.Bgm)), 1, true, 60));
            go.SetActive(true);
            return sound;
        }

        static Array Pools(string[] names, int num, bool loop, float length)
        {
            var type = typeof(SoundSystem).GetNestedType("SoundPool", BindingFlags.NonPublic);
            var pools = Array.CreateInstance(type, names.Length);
            for (int i = 0; i < names.Length; i++)
            {
                var pool = Activator.CreateInstance(type, true);
                pool.Set("Clip", AudioClip.Create(names[i], length)).Set("Num", num).Set("IsLoop", loop);
                pools.SetValue(pool, i);
            }
            return pools;
        }
    }
}
