using UnityEngine;

public class SoundManager : MonoBehaviour
{
    static SoundManager _instance;

    // The names of the clips this game has; each stands for a blank placeholder of the sound art.
    public string[] clipNames;

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Plays the clip of that name, if there is one.
    /// </summary>
    public static void PlaySFX(string name, bool isLoop = false)
    {
        if (_instance == null || System.Array.IndexOf(_instance.clipNames, name) < 0)
        {
            return;
        }
        Debug.Log("SFX " + name + (isLoop ? " (loop)" : ""));
    }
}
