/*
 * Declares the calls the game makes to the platform. They cover app control and exit, an icon list
 * read by id, ads addressed by name and level, and custom analytics and level events.
 */
using System.Collections.Generic;

/// <summary>
/// What PlatformUtils, ADUtils and TJUtils call on the platform; PlatformAndroid and PlatformIOS
/// implement it.
/// </summary>
public interface PlatformInterface
{
    void SetKeyEnable();
    string GetChannel();
    bool IsSupportExit();
    void OpenExitGame();
    void ApplicationExit();
    void ShockPhone();
    void OnIconClicked(int id);
    string GetIconURL(int id);
    int GetIconCount();
    void OpenPrivacyPolicy();
    bool IsAudit();

    void OpenAd(string adName);
    void CloseAd(string adName);
    /// <summary>
    /// This returns nothing, so the caller gets no readiness value from the call itself.
    /// </summary>
    void IsAdReady(string adName);
    bool IsAdBeOpenInLevel(string adName, int level);
    void OpenAdYuanSheng(string adName, int width, int height, int x, int y);

    void TJCustomEvent(string eventId);
    void TJCustomEvent(string eventId, string label);
    void TJCustomEvent(string eventId, Dictionary<string, string> attributes);
    void StartLevel(string level);
    void FinishLevel(string level, string score);
    void FailLevel(string level, string score);
    void FinishName(string level);
}
