/*
 * Shared helpers for random numbers, time, storage paths and copying objects.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace LansaNo.Utility {
    public static class Utility {
        /// <summary>
        /// One shared generator, so successive calls continue the same sequence.
        /// </summary>
        private static System.Random _Random = new System.Random();
        public const float ClickInterval = 0.1f;
        public static void Nothing() {
        }

        public static int GetRandom(int end) {
            // Returns a value from 0 up to end - 1.
            return _Random.Next(end);
        }

        public static int GetRandom(int start, int end) {
            // start is inclusive and end is exclusive, so (1, 7) gives 1 to 6.
            return _Random.Next(start, end);
        }

        static DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        public static long UnixMilliseconds(DateTime time) {
            // The time is converted to UTC before subtracting the epoch, and the fractional
            // milliseconds are truncated by the cast.
            return (long)(time.ToUniversalTime() - UNIX_EPOCH).TotalMilliseconds;
        }

        public static string GetPath(string path) {
            // Joins the path under the platform's persistent data folder with a forward slash.
            return Application.persistentDataPath + "/" + path;
        }

        public static void AnalyticsStart() {
        }

        public static void AnalyticsEvent(string category, string action, string label = "", long value = 0) {
        }

        /// <summary>
        /// Copies the whole object graph by binary serialization into memory and deserializing it
        /// back, so every type in the graph must be marked serializable.
        /// </summary>
        public static T DeepCopy<T>(this T src) {
            using(var stream = new MemoryStream()) {
                var formatter = new BinaryFormatter(); 
                formatter.Serialize(stream, src);
 
                // The stream must be rewound after writing, otherwise Deserialize would start
                // reading at the end.
                stream.Seek(0, SeekOrigin.Begin);
                return (T) formatter.Deserialize(stream);
            }
        }
    }
}
