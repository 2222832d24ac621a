/*
 * Shows the result of a finished level. When showing starts, it reads the run score, the previous
 * best, and the level total from before the run. Once the show animation ends, it counts the
 * progress bar and text up to the saved total over one second, then requests a full-screen ad.
 * Buttons are ignored while the screen or the count is animating. Restart reloads the theme and
 * starts the same level again, while menu and escape return to level selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinishedScreen : UIScreen
{
	public Image m_ProgressFill;
	public Text m_BestScoreText;
	public Text m_ScoreText;
	public Text m_ProgressText;
	
	private bool m_AnimateScore;
	private float m_Timer;
	
	private int m_StartTotalScore;
	private int m_EndTotalScore;
	private int m_CompleteScore;

	public override void OnStartShow()
	{
		m_StartTotalScore = app.game.prevTotalScore;
		// The saved total already includes this run, because Game.FinishGame adds it and stores it
		// before switching to this screen.
		m_EndTotalScore = app.saveData.gameSaveData[app.selectedThemeIndex][app.selectedLevelIndex].m_TotalScore;
		m_CompleteScore = app.gameData[app.selectedThemeIndex][app.selectedLevelIndex].m_CompleteScore;

		m_ProgressText.text = string.Format("{0} / {1}", m_StartTotalScore, m_CompleteScore);
		m_ProgressFill.fillAmount = Mathf.Clamp01(m_StartTotalScore / (float)m_CompleteScore);
		
		m_BestScoreText.text = app.game.prevTopScore.ToString();
		m_ScoreText.text = app.game.score.ToString();
	}
	
	public override void OnEndShow()
	{
		m_AnimateScore = true;
		
		m_Timer = 0f;
		
		// The points sound plays only when the total actually grew; a level already at its
		// complete score stays silent.
		if(m_StartTotalScore < m_EndTotalScore)
		{
			app.soundController.Play("points", -1f);
		}
	}

	public override void OnEscapeKey()
	{
		MenuButtonClick();
	}

	public void ShareButtonClick()
	{
		if(screenAnim == false && m_AnimateScore == false)
		{
			ButtonSound();
		}
	}
	
	public void RestartButtonClick()
	{
		if(screenAnim == false && m_AnimateScore == false)
		{
			ButtonSound();

			app.themeManager.Load(app.selectedThemeIndex);

			app.themeManager.inMenu = false;
			
			app.game.StartGame(app.selectedThemeIndex, app.selectedLevelIndex);
			
			app.SwitchScreen("GameScreen");
		}
	}
	
	public void MenuButtonClick()
	{
		if(screenAnim == false && m_AnimateScore == false)
		{
			ButtonSound();
			
			app.SwitchScreen("LevelSelectionScreen");
		}
	}
	
	private void Update()
	{
		if(m_AnimateScore)
		{
			m_Timer += Time.deltaTime;
			
			if(m_Timer >= 1f)
			{
                app.appodealController.ShowFullScreenAd();

				m_AnimateScore = false;
				
				m_ProgressText.text = string.Format("{0} / {1}", m_EndTotalScore, m_CompleteScore);
				m_ProgressFill.fillAmount = Mathf.Clamp01(m_EndTotalScore / (float)m_CompleteScore);
			}
			else
			{
				// The timer is the lerp factor, so the count lasts one second; for example,
				// counting from 200 to 260 shows 230 at 0.5 s.
				m_ProgressText.text = string.Format("{0} / {1}", (int)Mathf.Lerp(m_StartTotalScore, m_EndTotalScore, m_Timer), m_CompleteScore);
				m_ProgressFill.fillAmount = Mathf.Clamp01(Mathf.Lerp(m_StartTotalScore, m_EndTotalScore, m_Timer) / m_CompleteScore);
			}
		}
	}
}
