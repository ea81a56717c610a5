/*
 * Persists music and sound-effect mute flags in PlayerPrefs, saving on every change, and a missing
 * key reads as not muted. Only the music flag is applied here, to MusicSource.mute.
 */
using PrireLio;
using UnityEngine;

public class Settings : Singleton<Settings>
{
    public AudioSource MusicSource;
    public bool MusicMuted
    {
        get
        {
            if (PlayerPrefs.HasKey("MusicMute")) { return PlayerPrefs.GetInt("MusicMute") == 1; }

            return false;
        }
        set
        {
            PlayerPrefs.SetInt("MusicMute", value ? 1 : 0);
            PlayerPrefs.Save();
            MusicSource.mute = value;
        }
    }
    public bool SFXMuted
    {
        get
        {
            if (PlayerPrefs.HasKey("SFXMute")) { return PlayerPrefs.GetInt("SFXMute") == 1; }

            return false;
        }
        set
        {
            PlayerPrefs.SetInt("SFXMute", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    public override void Begin()
    {
    }

    public override void End()
    {
    }

    /// <summary>
    /// Assigning each property to itself runs the setters with the stored values, so MusicSource
    /// starts with the saved mute state.
    /// </summary>
    public override void OnCreate()
    {
        MusicMuted = MusicMuted;
        SFXMuted = SFXMuted;
    }
}
