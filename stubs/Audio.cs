// Stand-in for the audio library: plays nothing, prints what it would play and keeps what is playing.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The scene's one instance of T, found in the running scene.</summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : class
{
    public static T Instance => Engine.Find<T>();
}

public class AudioSubItem
{
    public float FadeIn;
}

public class AudioItem
{
    public List<AudioSubItem> subItems = new List<AudioSubItem> { new AudioSubItem() };
}

public class AudioController : SingletonMonoBehaviour<AudioController>
{
    static readonly HashSet<string> playing = new HashSet<string>();
    static readonly Dictionary<string, AudioItem> items = new Dictionary<string, AudioItem>();
    static string music;

    public static void Play(string id)
    {
        Console.WriteLine("[sound] " + id);
        playing.Add(id);
    }

    public static void PlayMusic(string id)
    {
        Console.WriteLine("[music] " + id);
        music = id;
    }

    /// <summary>
    /// The fade is ignored: the sound is dropped at once, where the audio library fades it out over
    /// that time.
    /// </summary>
    public static void Stop(string id, float fade = 0f)
    {
        playing.Remove(id);
        if (music == id) music = null;
    }

    public static void StopMusic(float fade = 0f)
    {
        if (music != null) Console.WriteLine("[music] stop " + music);
        music = null;
    }

    public static void StopCategory(string category, float fade = 0f)
    {
        if (category == "BGS") playing.RemoveWhere(id => id.StartsWith("bgs"));
    }

    public static bool IsPlaying(string id) => playing.Contains(id) || music == id;

    public static void PauseAll(float fade = 0f) => Console.WriteLine("[sound] pause all");
    public static void UnpauseAll(float fade = 0f) => Console.WriteLine("[sound] resume all");

    /// <summary>
    /// Empty body: no volume is kept, where the library sets the category's volume.
    /// </summary>
    public static void SetCategoryVolume(string category, float volume) { }

    public static AudioItem GetAudioItem(string id)
    {
        if (!items.TryGetValue(id, out var item)) items[id] = item = new AudioItem();
        return item;
    }

    /// <summary>The ambient loops and the music now playing.</summary>
    public static IEnumerable<string> Playing
    {
        get
        {
            foreach (var id in playing)
                if (id.StartsWith("bgs")) yield return id;
            if (music != null) yield return music;
        }
    }
}
