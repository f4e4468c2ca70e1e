using FMODUnity;
using UnityEngine;

/// <summary>
/// Plays FMOD events: one-shot sounds and one music track, each switched on and off by the player's
/// settings (read from DataManager at Init). A volume of 10 is the event's own level.
/// </summary>
public static class SoundUtils
{
    public static bool isInit;

    private static bool soundOn = true;
    private static bool musicOn = true;
    private static string musicEvent;
    private static FMOD.Studio.EventInstance music;
    private static float musicVolume;

    public static void Init()
    {
        soundOn = DataManager.IsSoundOn;
        musicOn = DataManager.IsMusicOn;
        isInit = true;
    }

    public static void PlaySound(string soundEvent, Vector3 position = default(Vector3), float volume = 10)
    {
        if (!soundOn || string.IsNullOrEmpty(soundEvent))
            return;
        FMOD.Studio.EventInstance sound = RuntimeManager.CreateInstance(soundEvent);
        sound.set3DAttributes(RuntimeUtils.To3DAttributes(position));
        sound.setVolume(volume / 10f);
        sound.start();
        sound.release();
    }

    /// <summary>
    /// Replaces the music track; with music off it starts when music is enabled again.
    /// </summary>
    public static void PlayMusic(string soundEvent, Vector3 position, float volume)
    {
        StopMusic();
        musicEvent = soundEvent;
        musicVolume = volume;
        if (musicOn)
            StartMusic();
    }

    public static void StopMusic()
    {
        StopTrack();
        musicEvent = null;
    }

    public static void EnableMusic()
    {
        musicOn = true;
        if (!music.isValid())
            StartMusic();
    }

    public static void DisableMusic()
    {
        musicOn = false;
        StopTrack();
    }

    public static void EnableSound()
    {
        soundOn = true;
    }

    public static void DisaleSound()
    {
        soundOn = false;
    }

    private static void StartMusic()
    {
        if (string.IsNullOrEmpty(musicEvent))
            return;
        music = RuntimeManager.CreateInstance(musicEvent);
        music.setVolume(musicVolume / 10f);
        music.start();
    }

    private static void StopTrack()
    {
        if (!music.isValid())
            return;
        music.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        music.release();
        music = default(FMOD.Studio.EventInstance);
    }
}
