using UnityEngine;

/// <summary>
/// Mute toggles take effect at once through the SaveData setters. They are written to disk when a
/// level finishes or the app quits.
/// </summary>
public class OptionsScreen : UIScreen
{
    public UnityEngine.UI.Text m_SoundText;
    public UnityEngine.UI.Text m_MusicText;

    public override void OnStartShow()
    {
        UpdateSoundText();
        UpdateMusicText();
    }

    private void UpdateSoundText()
    {
        m_SoundText.text = app.localization.GetString(app.saveData.soundMute == true ? "sound_off_button" : "sound_on_button");
    }

    private void UpdateMusicText()
    {
        m_MusicText.text = app.localization.GetString(app.saveData.musicMute == true ? "music_off_button" : "music_on_button");
    }

    public override void OnEscapeKey()
    {
        BackButtonClick();
    }

    public void SoundButtonClick()
    {
        if (screenAnim == true)
            return;

        ButtonSound();

        app.saveData.soundMute = !app.saveData.soundMute;

        UpdateSoundText();
    }

    public void MusicButtonClick()
    {
        if (screenAnim == true)
            return;

        ButtonSound();

        app.saveData.musicMute = !app.saveData.musicMute;

        UpdateMusicText();
    }

    public void StartOverButtonClick()
    {
        if (screenAnim == true)
            return;

        ButtonSound();

        // Escape answers no here, while the pause menu's dialog takes it as yes.
        app.ShowYesNoDialogScreen(
            app.localization.GetString("startover_title"),
            app.localization.GetString("startover_text"),
            StartOverPositive,
            StartOverNegative,
            false);
    }

    public void StartOverPositive()
    {
        // Resets scores in memory only. The stored preferences are overwritten on the next Store.
        app.saveData.StartOver();
        app.SwitchScreen("OptionsScreen");
    }

    public void StartOverNegative()
    {
        app.SwitchScreen("OptionsScreen");
    }

    public void BackButtonClick()
    {
        if (screenAnim == true)
            return;

        ButtonSound();
        app.SwitchScreen("MainScreen");
    }
}
