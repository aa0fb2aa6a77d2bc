// Stand-in for the Android device that AndroidJavaClass/AndroidJavaObject reach: the Java classes
// the game names, written in C# with their Java method names, looked up by their Java class name.
// The device's signing certificate is its own; nothing here makes a key for any check.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android
{
    public static class Device
    {
        public const string PackageName = "com.standin.device.app";
        /// <summary>Folder under which the device keeps its files: persistent data and the app's internal files.</summary>
        public static string Root = Path.Combine(Path.GetTempPath(), "lansano-device");

        internal static readonly Dictionary<string, Type> Classes = new Dictionary<string, Type>
        {
            ["com.unity3d.player.UnityPlayer"] = typeof(UnityPlayer),
            ["com.galvitia.ad.AdAdapter"] = typeof(AdAdapter),
        };

        /// <summary>Prints a call that reached the device.</summary>
        internal static void Print(string call) => System.Console.Out.WriteLine("[device] " + call);
    }

    public class UnityPlayer
    {
        public static Activity currentActivity = new Activity();

        /// <summary>Delivers a message to a method of the named GameObject on the next frame, as Unity's player does.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            Device.Print("UnitySendMessage " + gameObjectName + "." + methodName + " " + message);
            UnityEngine.Engine.Post(() => UnityEngine.GameObject.Find(gameObjectName)?.SendMessage(methodName, message));
        }
    }

    /// <summary>
    /// The ad service of the stand-in device: every ad kind is available and a rewarded video is
    /// watched to the end, unless a test says otherwise. The channel's activity reports ready and
    /// played results to the object named by ReceiverObject, as the game's native plugin does.
    /// </summary>
    public static class Ads
    {
        public static bool Ready = true, Watched = true, OpenInLevel = true, SupportExit;
        public static string ReceiverObject = "ADManager";
        internal static void Reset() { Ready = Watched = OpenInLevel = true; SupportExit = false; }
        static Ads() { UnityEngine.Engine.ResetHooks += () => { Reset(); Plugins.AlertAnswer = "0"; }; }

        /// <summary>The ad kind a name opens as, the same mapping the game sends to AdAdapter.</summary>
        internal static string Kind(string adName) =>
            adName == "banner" ? "Banner" : adName == "FullScreenVideo" || adName == "Insert" || adName == "Native" ? adName : "RewardVideo";
    }

    /// <summary>com.galvitia.ad.AdAdapter: shows the ads.</summary>
    public static class AdAdapter
    {
        static object _listener;
        public static void SetAdCallBack(object listener) { Device.Print("AdAdapter.SetAdCallBack"); _listener = listener; }
        public static bool IsReady(string type) { Device.Print("AdAdapter.IsReady " + type + " -> " + Ads.Ready); return Ads.Ready; }
        public static void ShowAd(string type) => Device.Print("AdAdapter.ShowAd " + type + (type == "RewardVideo" ? (Ads.Watched ? " (watched to the end)" : " (closed early)") : " (shown and closed)"));
        public static void CloseAd(string name) => Device.Print("AdAdapter.CloseAd " + name);
    }

    public class Activity
    {
        /// <summary>The app's internal files folder, beside persistentDataPath.</summary>
        public static string FilesDir => Path.Combine(Device.Root, "files");

        public string getPackageName() => Device.PackageName;

        public void SetKeyEnable() => Device.Print("SetKeyEnable");
        public void isAdReady(string adName)
        {
            Device.Print("isAdReady " + adName);
            UnityPlayer.UnitySendMessage(Ads.ReceiverObject, "AdCheckCallBack", adName + (Ads.Ready ? "_ready_success" : "_ready_fail"));
        }
        /// <summary>A rewarded video reports whether it was watched; the other kinds report nothing.</summary>
        public void openAd(string adName)
        {
            Device.Print("openAd " + adName);
            if (Ads.Kind(adName) == "RewardVideo")
                UnityPlayer.UnitySendMessage(Ads.ReceiverObject, "VideoCallBack", adName + (Ads.Ready && Ads.Watched ? "_video_success" : "_video_fail"));
        }
        public void closeAd(string adName) => Device.Print("closeAd " + adName);
        public bool isAdBeOpenInLevel(string adName, int level) { Device.Print("isAdBeOpenInLevel " + adName + " " + level + " -> " + Ads.OpenInLevel); return Ads.OpenInLevel; }
        public void startLevel(string level) => Device.Print("startLevel " + level);
        public void finishLevel(string level, string score) => Device.Print("finishLevel " + level + " " + score);
        public void failLevel(string level, string score) => Device.Print("failLevel " + level + " " + score);
        public bool isSupportExit() { Device.Print("isSupportExit -> " + Ads.SupportExit); return Ads.SupportExit; }
        public void openExitGame() => Device.Print("openExitGame");
        public void ApplicationExit() { Device.Print("ApplicationExit"); UnityEngine.Application.Quit(); }
        public PackageManager getPackageManager() => new PackageManager();
        public JavaFile getFilesDir() { Directory.CreateDirectory(FilesDir); return new JavaFile(FilesDir); }
    }

    public class PackageManager
    {
        public const int GET_SIGNATURES = 64;
        public PackageInfo getPackageInfo(string packageName, int flags)
        {
            if (packageName != Device.PackageName) throw new InvalidOperationException("NameNotFoundException: " + packageName);
            return new PackageInfo { packageName = packageName, signatures = (flags & GET_SIGNATURES) != 0 ? new[] { new Signature() } : null };
        }
    }

    public class PackageInfo
    {
        public string packageName;
        public Signature[] signatures;
    }

    /// <summary>The stand-in device's own signing certificate.</summary>
    public class Signature
    {
        readonly byte[] _cert = System.Text.Encoding.UTF8.GetBytes("CN=Stand-in Device, O=Stand-in, C=XX; self-signed for the stand-in build");
        /// <summary>As java.util.Arrays.hashCode(byte[]) over the certificate.</summary>
        public int hashCode()
        {
            int h = 1;
            foreach (var b in _cert) h = unchecked(31 * h + (sbyte)b);
            return h;
        }
    }

    public class JavaFile
    {
        readonly string _path;
        public JavaFile(string path) { _path = path; }
        public string getCanonicalPath() => Path.GetFullPath(_path);
    }
}
