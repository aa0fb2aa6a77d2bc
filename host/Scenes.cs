using System;
using UnityEngine;
using LansaNo.App.Manager;
using LansaNo.App.Scene;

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
    }
}
