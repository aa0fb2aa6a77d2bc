/*
 * Keeps one ad callback receiver alive across scene loads and turns incoming string messages into
 * EventManager dispatches. AdCheckCallBack and VideoCallBack both forward the message as an event
 * name. VideoCallBack then unmutes sound, either through a one-shot handler that
 * ADUtils.OpenAdVideo puts in callbackSoundMute or, if none is set, on every AudioSource in the
 * scene.
 */
using UnityEngine;

/// <summary>
/// ADManager
/// </summary>
public class ADManager : MonoBehaviour
{
    public static ADManager Instance
    {
        get; 
        private set;
    }

    public Callback<bool> callbackSoundMute;

    void Awake()
    {
        // The first instance survives; any later copy, such as one in a reloaded scene, destroys
        // its own GameObject.
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public static void Dispose()
    {
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
            Instance = null;
        }
    }

    /// <summary>
    /// SoundMute
    /// </summary>
    /// <param name="isMute"></param>
    void SoundMute(bool isMute)
    {
        Debug.Log("ADManager: sound->mute " + isMute);

        if (callbackSoundMute != null)
        {
            Debug.Log("ADManager: set mute by callback");
            callbackSoundMute(isMute);
            // Cleared after one use, so a later call without a fresh handler falls back to the
            // AudioSource loop.
            callbackSoundMute = null;
            return;
        }

        AudioSource[] audioSources = FindObjectsOfType<AudioSource>();

        foreach (AudioSource audioSource in audioSources)
        {
            audioSource.mute = isMute;
        }

        Debug.Log("ADManager: sound->mute " + isMute + " count: " + audioSources.Length);
    }

    /// <summary>
    /// AdCheckCallBack
    /// </summary>
    public void AdCheckCallBack(string param)
    {
        if (string.IsNullOrEmpty(param))
        {
            return;
        }

        Debug.Log("ADManager: AdCheckCallBack -> " + param);

        EventManager.GetInstance.DispatchEvent(param);
    }

    /// <summary>
    /// VideoCallBack
    /// </summary>
    public void VideoCallBack(string param)
    {
        if (string.IsNullOrEmpty(param))
        {
            return;
        }
        Debug.Log("ADManager: VideoCallBack -> " + param);

        EventManager.GetInstance.DispatchEvent(param);
        // Unmute runs after the dispatch, so listeners run while sound is still muted.
        SoundMute(false);
    }
}
