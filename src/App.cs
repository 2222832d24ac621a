/*
 * Bootstraps the scene and routes the UI. On Start it hands itself to each service component
 * through AppInit. It then activates every child of the screen parent and registers each child
 * that carries a UIScreen under its GameObject name. Screen changes go through
 * SwitchScreenInternal, which hides the current screen before showing the next, so only one screen
 * is ever current; the dialog helpers fill in their parameters and then reuse the same path. Each
 * frame the escape key is forwarded to the current screen, and the selected theme and level
 * indices are shared state that other screens read.
 */
using UnityEngine;
using System.Collections.Generic;

public class App : MonoBehaviour
{
	public string m_StartScreen;

	public Transform m_ScreenParent;

	public Game m_Game;
	public SaveData m_SaveData;
	public GameData m_GameData;
	public Localization m_Localization;
	public SoundController m_SoundController;
	public MusicController m_MusicController;
	public ThemeManager m_ThemeManager;
	public AppodealController m_AppodealController;

	public Animator m_WindowAnimator;

	private bool m_WindowVisible;

	private int m_SelectedThemeIndex;
	private int m_SelectedLevelIndex;

	private UIScreen m_Current;

	private Dictionary<string, UIScreen> m_Screens = new Dictionary<string, UIScreen>();

	public Game game
	{
		get { return m_Game; }
	}

	public SaveData saveData
	{
		get { return m_SaveData; }
	}

	public GameData gameData
	{
		get { return m_GameData; }
	}

	public SoundController soundController
	{
		get { return m_SoundController; }
	}

	public Localization localization
	{
		get { return m_Localization; }
	}

	public ThemeManager themeManager
	{
		get { return m_ThemeManager; }
	}

	public AppodealController appodealController
	{
		get { return m_AppodealController; }
	}

	public int selectedThemeIndex
	{
		get { return m_SelectedThemeIndex; }
		set { m_SelectedThemeIndex = value; }
	}

	public int selectedLevelIndex
	{
		get { return m_SelectedLevelIndex; }
		set { m_SelectedLevelIndex = value; }
	}

	public bool windowVisible
	{
		get { return m_WindowVisible; }
		// Stores the flag, sets the animator's Visible bool from it, and shows the banner ad when
		// true or hides it when false.
		set
		{
			m_WindowVisible = value;

			m_WindowAnimator.SetBool("Visible", m_WindowVisible);

			if(m_WindowVisible)
			{
				appodealController.ShowBanner();
			}
			else
			{
				appodealController.HideBanner();
			}
		}
	}

	public void Start()
	{
		Application.targetFrameRate = 60;

		m_SaveData.AppInit(this);
		m_GameData.AppInit(this);
		m_SoundController.AppInit(this);
		m_Localization.AppInit(this);
		m_ThemeManager.AppInit(this);
		m_Game.AppInit(this);
		m_AppodealController.AppInit(this);

		m_WindowAnimator.gameObject.SetActive(true);

		windowVisible = true;

		for(int i = 0; i < m_ScreenParent.childCount; i++)
		{
			var child = m_ScreenParent.GetChild(i);

			// Every child is activated, including children without a UIScreen.
			child.gameObject.SetActive(true);

			var screen = child.GetComponent<UIScreen>();

			if(screen != null)
			{
				screen.AppInit(this);

				// Screens are keyed by GameObject name, so SwitchScreen and the dialog helpers
				// must use those exact names; two children with the same name make Dictionary.Add
				// throw.
				m_Screens.Add(screen.name, screen);
			}
		}

		SwitchScreen(m_StartScreen);
	}

	public void SwitchScreen(string scrName)
	{
		UIScreen screen;

		// An unknown name is ignored, and the current screen stays shown.
		if(m_Screens.TryGetValue(scrName, out screen))
		{
			SwitchScreenInternal(screen);
		}
	}

	private void SwitchScreenInternal(UIScreen scr)
	{
		if(m_Current != null)
		{
			m_Current.Hide();
		}

		m_Current = scr;

		if(m_Current != null)
		{
			m_Current.Show();
		}
	}

	public void ShowYesNoDialogScreen(string title, string message, UIScreen.DialogCallback positive, UIScreen.DialogCallback negative, bool escapeMeansYes)
	{
		UIScreen screen;

		if(m_Screens.TryGetValue("YesNoDialogScreen", out screen))
		{
			// The cast throws if the screen registered under this name is not a YesNoDialogScreen.
			var dialog = (YesNoDialogScreen)screen;

			dialog.SetParameters(title, message, positive, negative, escapeMeansYes);

			SwitchScreenInternal(screen);
		}
	}

	public void ShowOkDialogScreen(string title, string message, UIScreen.DialogCallback callback)
	{
		UIScreen screen;

		if(m_Screens.TryGetValue("OkDialogScreen", out screen))
		{
			var dialog = (OkDialogScreen)screen;

			dialog.SetParameters(title, message, callback);

			SwitchScreenInternal(screen);
		}
	}

	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && m_Current != null)
		{
			m_Current.OnEscapeKey();
		}
	}
}
