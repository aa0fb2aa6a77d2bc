using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using LansaNo.App.Manager;
using LansaNo.App.Scene;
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
            for (int i = 0; i < Layers.Length; i++) LayerMask.Define(Layers[i], 8 + i);
            Engine.RegisterScene("Init", 0, BuildInit);
            Engine.RegisterScene("Stage", 1, BuildStage);
        }

        /// <summary>Build index 0: the camera, the Init object that checks the signature, and the save
        /// data, kept with DontDestroyOnLoad for the scenes after it.</summary>
        static void BuildInit()
        {
            MainCamera();
            new GameObject("Init", typeof(Init));
            new GameObject("SaveManager", typeof(SaveManager));
        }

        /// <summary>Build index 1: the stage scene.</summary>
        static void BuildStage()
        {
            MainCamera();
        }

        static Camera MainCamera()
        {
            var go = new GameObject("Main Camera") { tag = "MainCamera" };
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
