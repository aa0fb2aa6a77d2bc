using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Plays the game as a player does: build index 0 first, then the frame loop, driven by one
    /// command a line from standard input until `quit` or its end.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--data") Android.Device.Root = Path.GetFullPath(args[i + 1]);
            Application.persistentDataPath = Path.Combine(Android.Device.Root, "persistent");
            Scenes.Register();
            SceneManager.LoadScene(0);
            Engine.Run(0.5f);
            string line;
            while (!Engine.QuitRequested && (line = Console.In.ReadLine()) != null)
            {
                var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                if (words[0] == "quit") break;
                try { Command(words); }
                catch (Exception e) { Console.WriteLine("? " + e.Message); }
            }
            return 0;
        }

        static float ParseFloat(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        static void Command(string[] words)
        {
            switch (words[0])
            {
                case "wait": Engine.Run(ParseFloat(words[1])); break;
                case "show": Show(); break;
                case "click": Click(string.Join(" ", words, 1, words.Length - 1)); break;
                case "drag": Drag(new Vector3(ParseFloat(words[1]), ParseFloat(words[2])), new Vector3(ParseFloat(words[3]), ParseFloat(words[4]))); break;
                case "tap": Drag(new Vector3(ParseFloat(words[1]), ParseFloat(words[2])), new Vector3(ParseFloat(words[1]), ParseFloat(words[2]))); break;
                case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
                case "type": Type(words[1], string.Join(" ", words, 2, words.Length - 2)); break;
                default: Console.WriteLine("? unknown command: " + words[0]); break;
            }
        }

        /// <summary>Taps the active button of that name, as a finger does.</summary>
        static void Click(string name)
        {
            var button = Object.FindObjectsOfType<UnityEngine.UI.Button>().FirstOrDefault(b => b.name == name);
            if (button == null || !UnityEngine.EventSystems.EventSystem.Tap(button.gameObject)) Console.WriteLine("? no button to press: " + name);
            Engine.Step();
        }

        /// <summary>Types the text into the active input field of that name.</summary>
        static void Type(string name, string text)
        {
            var field = Object.FindObjectsOfType<UnityEngine.UI.InputField>().FirstOrDefault(f => f.name == name);
            if (field == null) Console.WriteLine("? no input field: " + name);
            else field.text = text;
            Engine.Step();
        }

        /// <summary>A finger pressed at one screen point, moved to another over ten frames, and lifted.</summary>
        static void Drag(Vector3 from, Vector3 to)
        {
            Input.SetMouse(0, true, from);
            Engine.Step();
            for (int i = 1; i <= 10; i++)
            {
                Input.mousePosition = Vector3.Lerp(from, to, i / 10f);
                Engine.Step();
            }
            Input.SetMouse(0, false, to);
            Engine.Step();
        }

        /// <summary>Presses and releases a key, a frame each.</summary>
        static void Key(KeyCode key)
        {
            Input.SetKey(key, true);
            Engine.Step();
            Input.SetKey(key, false);
            Engine.Step();
        }

        /// <summary>Prints the loaded scenes and their active objects, then the objects kept across scenes.</summary>
        static void Show()
        {
            var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt).ToList();
            // The kept objects sit in a scene of their own, which SceneManager does not list.
            scenes.AddRange(Object.FindObjectsOfType<Transform>().Select(t => t.gameObject.scene).Where(s => s.name == "DontDestroyOnLoad").Take(1));
            foreach (var scene in scenes)
            {
                Console.WriteLine("scene " + scene.name + " (" + scene.buildIndex + ")");
                foreach (var root in scene.GetRootGameObjects()) Show(root.transform, 1);
            }
        }

        static void Show(Transform t, int depth)
        {
            if (!t.gameObject.activeSelf) return;
            var text = t.GetComponent<UnityEngine.UI.Text>()?.text ?? t.GetComponent<UnityEngine.UI.InputField>()?.text;
            Console.WriteLine(new string(' ', depth * 2) + t.name + (text != null ? " \"" + text + "\"" : ""));
            foreach (Transform c in t) Show(c, depth + 1);
        }
    }
}
