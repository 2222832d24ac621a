/*
 * Fills the theme buttons with icons and unlocks each theme once the previous one is fully scored.
 * It also shows the overall completion percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeSelectionScreen : UIScreen
{
	public Button[] m_Buttons;
	public Image[] m_Icons;

	public Image m_ProgressFill;
	public Text m_ThemeInfoText;
	public Text m_ProgressText;

	public override void OnStartShow ()
	{
		for (int i=0; i<m_Buttons.Length; i++)
		{
			// The icon array is read by button index, so it needs at least as many entries as
			// there are buttons.
			m_Icons[i].sprite = app.gameData[i].m_Icon;
			m_Icons[i].SetNativeSize();

			if (i == 0)
			{
				m_Buttons[i].interactable = true;
			}
			else
			{
				// Only an exact match counts, so theme 2 unlocks when theme 1's saved total equals
				// its completeScore.
				if (app.saveData.gameSaveData[i-1].totalScore == app.gameData[i-1].completeScore)
				{
					m_Buttons[i].interactable = true;
				}
				else
				{
					m_Buttons[i].interactable = false;
				}
			}
		}

		float score = app.saveData.gameSaveData.totalScore;
		float complete = app.gameData.completeScore;
		// For 450 of 900 points this is 0.5, shown as "50.0%" and as a half-filled bar.
		float progress = Mathf.Clamp01(score / complete);

		m_ProgressText.text = string.Format("{0:0.0}%", progress * 100.0);
		m_ProgressFill.fillAmount = progress;
		Debug.LogFormat("Overall Score sum: {0}", app.gameData.completeScore);
	}

	public override void OnEscapeKey ()
	{
		BackButtonClick();
	}

	public void SelectButtonClick(int idx)
	{
		// Clicks during a show or hide animation are ignored.
		if (!screenAnim)
		{
			ButtonSound();

			app.selectedThemeIndex = idx;
			app.SwitchScreen("LevelSelectionScreen");
		}
	}

	public void BackButtonClick()
	{
		if (!screenAnim)
		{
			ButtonSound();
			app.SwitchScreen("MainScreen");
		}
	}
}
