/*
 * Sets which of the first nine level buttons of the selected theme can be pressed and shows the
 * theme's overall progress. Picking a level stores its index and opens the level info screen.
 */
using UnityEngine;

public class LevelSelectionScreen : UIScreen
{
    public UnityEngine.UI.Button[] m_Buttons;
    public UnityEngine.UI.Image   m_ProgressFill;
    public UnityEngine.UI.Text    m_ThemeInfoText;
    public UnityEngine.UI.Text    m_ProgressText;

    public override void OnStartShow()
    {
        // Level 0 is always open; each later level opens once the previous level's saved total
        // reaches that level's complete score.
        for(int i=0; i<9; ++i)
        {
            if(i == 0)
            {
                m_Buttons[i].interactable = true;
            }
            else
            {
                if(app.saveData.gameSaveData[app.selectedThemeIndex][i-1].m_TotalScore >= app.gameData[app.selectedThemeIndex][i-1].m_CompleteScore)
                {
                    m_Buttons[i].interactable = true;
                }
                else
                {
                    m_Buttons[i].interactable = false;
                }
            }
        }

        m_ThemeInfoText.text = app.localization.GetString(app.gameData[app.selectedThemeIndex].m_ThemeStringId);

        // Progress is the theme's summed level totals over its complete score, clamped to 1 and
        // shown with one decimal, so 0.4567 shows as 45.7%.
        float fill = Mathf.Clamp01((float)app.saveData.gameSaveData[app.selectedThemeIndex].totalScore / app.gameData[app.selectedThemeIndex].completeScore);
        m_ProgressText.text = string.Format("{0:0.0}%", fill*100.0);
        m_ProgressFill.fillAmount = fill;

        Debug.LogFormat("Theme Score sum: {0}", app.gameData[app.selectedThemeIndex].completeScore);
    }

    public override void OnEscapeKey()
    {
        BackButtonClick();
    }

    public void SelectButtonClick(int idx)
    {
        if (screenAnim == true)
            return;

        ButtonSound();

        app.selectedLevelIndex = idx;
        app.SwitchScreen("LevelInfoScreen");
    }

    public void BackButtonClick()
    {
        if (screenAnim == true)
            return;

        ButtonSound();
        app.SwitchScreen("ThemeSelectionScreen");
    }
}
