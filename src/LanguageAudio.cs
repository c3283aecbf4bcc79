/*
 * Caches audio clips loaded from Resources, keyed by name with a "*" prefix for localized clips,
 * so one name can hold both a localized and a shared clip. Init must run before any localized
 * load, because it copies the current language that goes into the path. ReleaseLanguageSounds
 * empties the whole cache, shared clips included.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageAudio
{
    public static LanguageAudio Instance = new LanguageAudio();

    private string language;
    private Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();

    //******************************************************************************************
    // INTERFACE
    //******************************************************************************************

    public void Init()
    {
        language = Languages.Instance.language;
    }

    // Loads Resources/<language>/<folder><name> when localized, else Resources/<folder><name>.
    public void LoadSoundByName(string name, bool localized, string folder)
    {
        AudioClip clip = Resources.Load<AudioClip>((localized ? language + "/" : "") + folder + name);
        // A missing resource leaves any earlier clip under that key in place. For names never
        // loaded, GetSoundByName returns null.
        if (clip != null)
            sounds[Key(name, localized)] = clip;
    }

    public AudioClip GetSoundByName(string name, bool localized = true)
    {
        AudioClip clip;
        sounds.TryGetValue(Key(name, localized), out clip);
        return clip;
    }

    public void ReleaseLanguageSounds()
    {
        sounds.Clear();
    }

    //******************************************************************************************
    // PRIVATE
    //******************************************************************************************

    private static string Key(string name, bool localized)
    {
        return (localized ? "*" : "") + name;
    }
}
