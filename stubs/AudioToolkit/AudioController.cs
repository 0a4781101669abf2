// Stand-in for the Audio Toolkit asset's AudioController. There is no sound device here: it
// records what plays and the category volumes, so the game can read them back.
using System.Collections.Generic;
using UnityEngine;

public class AudioObject
{
    public string audioID;
    public Transform parent;
}

public static class AudioController
{
    private static readonly Dictionary<string, float> CategoryVolumes = new Dictionary<string, float>();

    /// <summary>Every sound played, in order.</summary>
    public static readonly List<AudioObject> Played = new List<AudioObject>();

    /// <summary>The sounds started and not stopped.</summary>
    public static readonly HashSet<string> Playing = new HashSet<string>();

    /// <summary>The music playing now; one track at a time.</summary>
    public static string CurrentMusic { get; private set; }

    public static AudioObject Play(string audioID) { return Play(audioID, null); }

    public static AudioObject Play(string audioID, Transform parentObj)
    {
        var audioObject = new AudioObject { audioID = audioID, parent = parentObj };
        Played.Add(audioObject);
        Playing.Add(audioID);
        return audioObject;
    }

    public static AudioObject PlayMusic(string audioID)
    {
        if (CurrentMusic != null) Playing.Remove(CurrentMusic);
        CurrentMusic = audioID;
        return Play(audioID);
    }

    public static void Stop(string audioID)
    {
        Playing.Remove(audioID);
        if (CurrentMusic == audioID) CurrentMusic = null;
    }

    public static bool IsPlaying(string audioID) { return Playing.Contains(audioID); }

    public static void SetCategoryVolume(string name, float volume) { CategoryVolumes[name] = volume; }

    public static float GetCategoryVolume(string name) { return CategoryVolumes.TryGetValue(name, out var volume) ? volume : 1f; }
}
