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

        /// <summary>Stops the player and starts it again on the same device.</summary>
        protected void Restart()
        {
            Engine.Reset();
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

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            Console.SetOut(_console);
            Engine.Reset();
            try { Directory.Delete(DeviceRoot, true); } catch (IOException) { }
        }
    }
}
