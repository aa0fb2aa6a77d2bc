/*
 * Checks the app's signing certificate on Android. It takes the hashCode of the first signature in
 * the package info and accepts it if it matches either of two fixed values or, when a channel is
 * given, that channel's entry in hashesOfChannel. Any other runtime passes at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class SignatureVerify
{
    public static bool IsCorrect(string channel = null)
    {
        if (Application.platform != RuntimePlatform.Android) { return true; }
        AndroidJavaObject androidJavaObject = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject androidJavaObject2 = androidJavaObject.Call<AndroidJavaObject>("getPackageManager", new object[0]);
        string packageName = androidJavaObject.Call<string>("getPackageName", new object[0]);
        AndroidJavaObject[] array = androidJavaObject2.Call<AndroidJavaObject>("getPackageInfo", new object[]
        {
            packageName,
            64
        }).Get<AndroidJavaObject[]>("signatures");
        // A null or empty signatures array logs and returns false.
        if (array != null && array.Length > 0)
        {
            int num = array[0].Call<int>("hashCode", new object[0]);
            // The hash is stored in myHash even when the check later fails, so other code in the
            // assembly can read it.
            myHash = num;
            Debug.Log("获得签名 " + num);
            if (num == 281955271 || num == 1765204456)
            {
                return true;
            }
            // Passes only if the channel is non-empty and has an entry whose value equals the
            // hash.
            if (!string.IsNullOrEmpty(channel) && SignatureVerify.hashesOfChannel.ContainsKey(channel) && num == SignatureVerify.hashesOfChannel[channel])
            {
                return true;
            }
        }
        else
        {
            Debug.Log("没有获得签名");
        }
        return false;
    }

    internal static int myHash = 0;

    private const int HASH_SIGN = 281955271;

    private const int HASH_DEBUG = 1765204456;

    private static Dictionary<string, int> hashesOfChannel = new Dictionary<string, int>();
}
