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
        };
    }

    public class UnityPlayer
    {
        public static Activity currentActivity = new Activity();
    }

    public class Activity
    {
        /// <summary>The app's internal files folder, beside persistentDataPath.</summary>
        public static string FilesDir => Path.Combine(Device.Root, "files");

        public string getPackageName() => Device.PackageName;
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
        public string getAbsolutePath() => _path;
    }
}
