using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A fresh start of the player for each test: the host's scenes, an empty device, the log.</summary>
    public abstract class Play : IDisposable
    {
        protected readonly List<string> Log = new List<string>();
        /// <summary>What the program printed, the device's calls included.</summary>
        protected readonly StringWriter Output = new StringWriter();
        readonly TextWriter _console = Console.Out;
        protected readonly string DeviceRoot = Path.Combine(Path.GetTempPath(), "lansano-test-" + Guid.NewGuid().ToString("N"));

        protected Play()
        {
            Application.logMessageReceived += OnLog;
            Console.SetOut(Output);
            Restart();
        }

        /// <summary>Stops the player and starts it again on the same device (the test panel's choice is gone).</summary>
        protected void Restart()
        {
            Engine.Reset();
            GameTest.StageNoSelected = -1;
            Android.Device.Root = DeviceRoot;
            Application.persistentDataPath = Path.Combine(DeviceRoot, "persistent");
            Host.Scenes.Register();
        }

        void OnLog(string text, string stack, LogType type) => Log.Add(type == LogType.Log ? text : type + ": " + text);

        protected static void Load(int buildIndex)
        {
            SceneManager.LoadScene(buildIndex);
            Engine.Step();
        }

        /// <summary>A finger pressed, moved over ten frames and lifted across the z = 0 plane, between two world points.</summary>
        protected static void Swipe(float x1, float y1, float x2, float y2)
        {
            Vector3 from = Camera.main.WorldToScreenPoint(new Vector3(x1, y1, 0)), to = Camera.main.WorldToScreenPoint(new Vector3(x2, y2, 0));
            Input.SetMouse(0, true, from);
            Engine.Step();
            for (int i = 1; i <= 10; i++) { Input.mousePosition = Vector3.Lerp(from, to, i / 10f); Engine.Step(); }
            Input.SetMouse(0, false, to);
            Engine.Step();
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            Console.SetOut(_console);
            Engine.Reset();
            try { Directory.Delete(DeviceRoot, true); } catch (IOException) { }
        }
    }
}
