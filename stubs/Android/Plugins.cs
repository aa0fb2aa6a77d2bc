// Stand-in for the game's native plugin bridge (share sheet, photo saving, alerts, store review,
// screen density, haptics) on the stand-in device: each call is printed; the dialogs answer as the
// device's would, through UnitySendMessage and the app's focus.
using Android;
using UnityEngine;

public static class Plugins
{
    /// <summary>The button the device's alert dialog is answered with: "0" decide, "1" cancel.</summary>
    public static string AlertAnswer = "0";

    /// <summary>Opens the share sheet; the app loses focus and gets it back when the sheet closes.</summary>
    public static void ShareTwitter(string message, string imagePath)
    {
        Device.Print("ShareTwitter " + message + (imagePath != null ? " " + imagePath : ""));
        Engine.Post(() => { Engine.SendToAll("OnApplicationFocus", false); Engine.Post(() => Engine.SendToAll("OnApplicationFocus", true)); });
    }
    public static void SaveImage(string path) => Device.Print("SaveImage " + path);
    public static void ShowAlert(string title, string message, string cancel, string decide, string gameObjectName, string methodName)
    {
        Device.Print("ShowAlert " + title + " " + message + " [" + cancel + "] [" + decide + "]");
        UnityPlayer.UnitySendMessage(gameObjectName, methodName, AlertAnswer);
    }
    public static void ShowReviewPage(string storeAppId) => Device.Print("ShowReviewPage " + storeAppId);
    public static float GetDensity() => Screen.dpi / 160f;
    public static void Taptic(int amplitude, int milliseconds) => Device.Print("Taptic " + amplitude + " " + milliseconds);
    public static void Taptic(int type) => Device.Print("Taptic " + type);
}
