/*
 * Shows the selected level's theme name and number, its saved total against the score needed to
 * complete it, and its best score. Play loads the theme and starts that level before switching to
 * the game screen.
 */
using UnityEngine;

public class LevelInfoScreen : UIScreen
{
    public UnityEngine.UI.Image m_ProgressFill;
    public UnityEngine.UI.Text m_LevelInfoText;
    public UnityEngine.UI.Text m_BestScoreText;
    public UnityEngine.UI.Text m_ProgressText;

    public override void OnStartShow()
    {
        // Level numbers are shown counting from 1, so index 0 appears as #1.
        m_LevelInfoText.text = string.Format("{0} #{1}", app.localization.GetString(app.gameData[app.selectedThemeIndex].m_ThemeStringId), app.selectedLevelIndex+1);
        m_ProgressText.text = string.Format("{0} / {1}", 
            app.saveData.gameSaveData[app.selectedThemeIndex][app.selectedLevelIndex].m_TotalScore,
            app.gameData[app.selectedThemeIndex][app.selectedLevelIndex].m_CompleteScore);

        // The cast makes the division floating-point, so 150 of 300 fills half the bar instead of
        // truncating to 0; Clamp01 caps any overshoot at full.
        m_ProgressFill.fillAmount = Mathf.Clamp01((float)app.saveData.gameSaveData[app.selectedThemeIndex][app.selectedLevelIndex].m_TotalScore /
            app.gameData[app.selectedThemeIndex][app.selectedLevelIndex].m_CompleteScore);
        m_BestScoreText.text = app.saveData.gameSaveData[app.selectedThemeIndex][app.selectedLevelIndex].m_TopScore.ToString();
    }

    public override void OnEscapeKey()
    {
        BackButtonClick();
    }

    public void PlayButtonClick()
    {
        if (screenAnim == true)
            return;

        ButtonSound();

        app.themeManager.Load(app.selectedThemeIndex);
        app.themeManager.inMenu = false;
        app.game.StartGame(app.selectedThemeIndex, app.selectedLevelIndex);
        app.SwitchScreen("GameScreen");
    }

    public void BackButtonClick()
    {
        if (screenAnim == true)
            return;

        ButtonSound();
        app.SwitchScreen("LevelSelectionScreen");
    }
}
