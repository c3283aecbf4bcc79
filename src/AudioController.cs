/*
 * Keeps the sound and music switches in PlayerPrefs as 1 or 0, reading a switch as on when it was
 * never set, and plays clips only while the matching switch is on. PlayMusic remembers the last
 * source it was given, so EnableMusic can start or stop that music at once. Before any music is
 * set up, EnableMusic only saves the switch.
 */
using UnityEngine;

public static class AudioController
{
    // The source of the music, kept so that the music button can start or stop it.
    private static AudioSource musicSource;

    //******************************************************************************************
    // SETTINGS
    //******************************************************************************************

    public static bool IsSoundsEnabled()
    {
        // Any stored value other than 1 reads as off.
        return PlayerPrefs.GetInt("Sounds", 1) == 1;
    }

    public static void EnableSounds(bool enable)
    {
        PlayerPrefs.SetInt("Sounds", enable ? 1 : 0);
    }

    public static bool IsMusicEnabled()
    {
        return PlayerPrefs.GetInt("Music", 1) == 1;
    }

    public static void EnableMusic(bool enable)
    {
        PlayerPrefs.SetInt("Music", enable ? 1 : 0);
        if (musicSource == null)
            return;

        if (enable)
            musicSource.Play();
        else
            musicSource.Stop();
    }

    //******************************************************************************************
    // PLAYING
    //******************************************************************************************

    public static void PlayStream(AudioSource source, AudioClip clip, bool loop = false)
    {
        // When sounds are off, the source keeps whatever clip and loop setting it had before.
        if (!IsSoundsEnabled())
            return;

        source.clip = clip;
        source.loop = loop;
        source.Play();
    }

    public static void PlaySound(AudioClip clip)
    {
        if (IsSoundsEnabled())
            GameManager.Instance.environmentAudioSource.PlayOneShot(clip);
    }

    public static void PlayMusic(AudioSource source, AudioClip clip, bool loop = true)
    {
        // The source is stored and given its clip even while music is off, so switching music on
        // later plays this clip.
        musicSource = source;
        source.clip = clip;
        source.loop = loop;
        if (IsMusicEnabled())
            source.Play();
    }

    public static void StopMusic(AudioSource source)
    {
        source.Stop();
    }

    public static void SetMusicVolume(float volume)
    {
        GameManager.Instance.music.volume = volume;
    }
}
