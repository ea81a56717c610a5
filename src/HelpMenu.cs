/*
 * Settings panel that toggles open, shows an underlay behind itself, opens the help and credits
 * screens, and flips the sound and music mute settings, relabelling its buttons to match.
 */
using PrireLio;
using UnityEngine;
using UnityEngine.UI;

public class HelpMenu : ShowableScreen
{
    public Text MuteSFX;
    public Text MuteMusic;

    public Image ExpandButton;

    public AudioSource MusicSource;

    public ShowableScreen Credits;
    public ShowableScreen Help;
    public ShowableScreen Underlay;

    private bool _shown;

    public void ToggleShow()
    {
        if (Shown)
            Hide();
        else
            Show();
    }

    public override void Show(bool instant = false)
    {
        // Mirroring the expand button horizontally marks the panel as open; Hide puts the scale
        // back to 1.
        ExpandButton.transform.localScale = new Vector3(-1, 1, 1);
        Underlay.Show();

        UpdateText();
        
        base.Show(instant);
    }

    public override void Hide(System.Action onFinish = null)
    {
        base.Hide(null);

        // The caller's onFinish is tied to the underlay's hide, not the panel's own.
        Underlay.Hide(onFinish);

        ExpandButton.transform.localScale = new Vector3(1, 1, 1);
    }

    public void OnHelpClick()
    {
        Help.Show();
    }

    public void OnCreditsClick()
    {
        Credits.Show();
    }

    public void OnMuteSFXClick()
    {
        Settings.Instance.SFXMuted = !Settings.Instance.SFXMuted;

        UpdateText();
    }

    public void OnMuteMusicClick()
    {
        Settings.Instance.MusicMuted = !Settings.Instance.MusicMuted;

        UpdateText();
    }

    private void UpdateText()
    {
        // Labels name the action a click will take, so a muted setting reads UNMUTE.
        MuteSFX.text = Settings.Instance.SFXMuted ? "UNMUTE SOUNDS" : "MUTE SOUNDS";
        MuteMusic.text = Settings.Instance.MusicMuted ? "UNMUTE MUSIC" : "MUTE MUSIC";
    }
}
