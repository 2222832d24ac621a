/*
 * Pause menu: it toggles the sound and music mutes through SaveData and relabels their buttons,
 * resumes play, or asks before leaving the level. Escape opens the leave dialog; yes leaves the
 * game and goes to level selection, and no reopens this screen.
 */
using UnityEngine;

public class PauseScreen : UIScreen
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
        // Labels show the current state, so a muted sound reads the sound_off_button string.
        m_SoundText.text = app.localization.GetString(app.saveData.soundMute == true ? "sound_off_button" : "sound_on_button");
    }

    private void UpdateMusicText()
    {
        m_MusicText.text = app.localization.GetString(app.saveData.musicMute == true ? "music_off_button" : "music_on_button");
    }

    public override void OnEscapeKey()
    {
        MenuButtonClick();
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

    public void MenuButtonClick()
    {
        if (screenAnim == true)
            return;

        ButtonSound();
        // Passes true as the last argument, where the start-over dialog in the options passes
        // false.
        app.ShowYesNoDialogScreen(
            app.localization.GetString("leavegame_title"),
            app.localization.GetString("leavegame_text"),
            MenuPositive,
            MenuNegative,
            true);
    }

    public void MenuPositive()
    {
        app.game.LeaveGame();
        app.SwitchScreen("LevelSelectionScreen");
    }

    public void MenuNegative()
    {
        app.SwitchScreen("PauseScreen");
    }

    public void ResumeButtonClick()
    {
        if (screenAnim == true)
            return;

        ButtonSound();

        // Switches to the game screen before resuming, then clears the menu flag that the game
        // screen set on pause.
        app.SwitchScreen("GameScreen");
        app.game.Resume();

        app.themeManager.inMenu = false;
    }
}
