/*
 * Plays music, ambiance loops and one-shot effects through AudioSources assigned in the inspector,
 * reached by static methods through the first enabled instance. Effect and music volumes are saved
 * in PlayerPrefs and reloaded on enable. Each static method maps an enum value to one source, sets
 * its volume and then plays, pauses, resumes or stops it. An enum value with no matching case
 * leaves the source null, and nothing happens.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource mainMenu, selectionScreen, gamePlay1, policeSirenAmbiance, chopperAmbiance, trafficAmbiance, buttonClick, levelFail, levelComplete, dialogue, coin,
        headShot, bodyShot, bulletSlowMo, glassBreak, timer;

    /// <summary>
    /// Every static method reads this field, so an enabled SoundManager must exist before any of
    /// them is called.
    /// </summary>
    public static SoundManager Instance;
    /// <summary>
    /// These initial values only last until OnEnable loads the saved values through the setters.
    /// </summary>
    float soundVolume = 0.8f, musicVolume = 0.6f;

    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        SoundVolume = PlayerPrefs.GetFloat("SoundVolume", 0.8f);
        // Loading through the setter applies the music volume to the three music sources right
        // away; with nothing saved, music defaults to 0.4.
        MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.4f);
    }

    public float SoundVolume
    {
        get
        {
            return soundVolume;
        }
        set
        {
            // Only the stored value changes here; effect sources pick up the new volume the next
            // time PlayFX plays them.
            soundVolume = value;
            PlayerPrefs.SetFloat("SoundVolume", value);
            PlayerPrefs.Save();
        }
    }

    public float MusicVolume
    {
        get
        {
            return musicVolume;
        }
        set
        {
            PlayerPrefs.SetFloat("MusicVolume", value);
            PlayerPrefs.Save();
            musicVolume = value;
            // Only the three music tracks are updated immediately; ambiance sources keep their old
            // volume until SetAmbiance is next called.
            mainMenu.volume = musicVolume;
            selectionScreen.volume = musicVolume;
            gamePlay1.volume = musicVolume;
        }
    }

    public static void SetMusic(Music music, MusicState musicState)
    {
        AudioSource source = null;

        switch (music)
        {
            case Music.MainMenu:
                source = Instance.mainMenu;
                break;
            case Music.SelectionScreen:
                source = Instance.selectionScreen;
                break;
            case Music.GamePlay:
                source = Instance.gamePlay1;
                break;
        }

        if (source != null)
        {
            // Volume is reapplied on every call, so a volume change made while a track was silent
            // takes effect when it is played again.
            source.volume = Instance.musicVolume;

            if (musicState == MusicState.Play)
            {
                source.Play();
            }
            else if (musicState == MusicState.Pause)
            {
                source.Pause();
            }
            else if (musicState == MusicState.UnPause)
            {
                source.UnPause();
            }
            else if (musicState == MusicState.Stop)
            {
                source.Stop();
            }
        }
    }

    public static void SetAmbiance(Ambiance ambiance, MusicState musicState)
    {
        AudioSource source = null;

        switch (ambiance)
        {
            case Ambiance.Siren:
                source = Instance.policeSirenAmbiance;
                break;
            case Ambiance.Chopper:
                source = Instance.chopperAmbiance;
                break;
            case Ambiance.Traffic:
                source = Instance.trafficAmbiance;
                break;
            case Ambiance.Timer:
                source = Instance.timer;
                break;
        }

        if (source != null)
        {
            // Ambiance loops, including the timer, use the music volume rather than the effect
            // volume.
            source.volume = Instance.musicVolume;

            // Pause and UnPause have no branch here, so those states leave an ambiance source
            // unchanged.
            if (musicState == MusicState.Play)
            {
                source.Play();
            }
            else if (musicState == MusicState.Stop)
            {
                source.Stop();
            }
        }
    }

    public static void PlayFX(FX fx)
    {
        AudioSource source = null;

        switch (fx)
        {
            case FX.ButtonClick:
                source = Instance.buttonClick;
                break;
            case FX.LevelFail:
                source = Instance.levelFail;
                break;
            case FX.LevelComplete:
                source = Instance.levelComplete;
                break;
            case FX.Dialogue:
                source = Instance.dialogue;
                break;
            case FX.Coin:
                source = Instance.coin;
                break;
            case FX.HeadShot:
                source = Instance.headShot;
                break;
            case FX.BodyShot:
                source = Instance.bodyShot;
                break;
            case FX.BulletSlowMo:
                source = Instance.bulletSlowMo;
                break;
            case FX.GlassBreak:
                source = Instance.glassBreak;
                break;
        }

        if (source != null)
        {
            // Play restarts the clip if the source is already playing, so rapid repeats of one
            // effect cut each other off instead of overlapping.
            source.volume = Instance.SoundVolume;
            source.Play();
        }
    }

    public enum MusicState
    {
        Play, Pause, UnPause, Stop
    }

    public enum Music
    {
        MainMenu, SelectionScreen, GamePlay
    }

    public enum Ambiance
    {
        Siren, Chopper, Traffic, Timer
    }

    public enum FX
    {
        ButtonClick, LevelFail, LevelComplete, Dialogue, Coin, HeadShot, BodyShot, BulletSlowMo, GlassBreak
    }
}
