/*
 * Drives the whole game through a Host from World.Start. Each test sends text commands such as
 * "click <Screen> <Method> [argument]", "back", "drag" or "zoom", and moves simulated time forward
 * with Wait. It then reads the visible screen, label texts, save slots and the PlayerPrefs file.
 * Save slots are written directly with h.Save before a screen that reads them is opened or
 * reopened, because these tests only see the new values after that screen shows again.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each thing the game does, through the example's scene.
/// </summary>
public class JobTests
{
	[Fact]
	public void StartShowsTheMainScreenAndBackQuitsStoringProgress()
	{
		var h = World.Start();
		Assert.Equal("MainScreen", h.Visible());
		Assert.True(h.app.m_WindowAnimator.GetBool("Visible"));
		// The Save indices are theme, then level. The stored key pads both to two digits, as in
		// TotalScore_00_00.
		h.Save(0, 0).m_TotalScore = 123;
		// Back on the main screen quits the app, and quitting is expected to write progress to the
		// PlayerPrefs file.
		h.Run("back");
		Assert.True(PlayerLoop.quitting);
		Assert.Contains("TotalScore_00_00=123", File.ReadAllText(PlayerPrefs.path));
	}

	[Fact]
	public void MainMenuOpensEachScreenAndAboutReturns()
	{
		var h = World.Start();
		// Each pair is a main-menu button and the screen it opens. App SwitchScreen MainScreen
		// brings the menu back before the next pair is tried.
		foreach(var (button, screen) in new[] { ("Play", "ThemeSelectionScreen"), ("Help", "HelpScreen"), ("Options", "OptionsScreen"), ("About", "AboutScreen") })
		{
			h.Go("click MainScreen " + button + "ButtonClick");
			Assert.Equal(screen, h.Visible());
			h.Go("click App SwitchScreen MainScreen");
			Assert.Equal("MainScreen", h.Visible());
		}
	}

	[Fact]
	public void ThemeSelectionOpensTheNextThemeOnceThePreviousIsComplete()
	{
		var h = World.Start();
		h.Go("click MainScreen PlayButtonClick");
		var show = h.Show();
		Assert.Contains("ThemeButton01 open", show);
		// With fresh progress only the first theme is open, and 15 lines of the listing end in "
		// shut".
		Assert.Equal(15, show.Split('\n').Count(l => l.EndsWith(" shut")));
		Assert.Equal("0.0%", h.Text("ProgressText"));
		var screen = h.app.m_ScreenParent.GetComponentsInChildren<ThemeSelectionScreen>()[0];
		Assert.Same(h.app.gameData[5].m_Icon, screen.m_Icons[5].sprite);
		// Bringing all nine levels of theme 0 to exactly their completion score completes that
		// theme. RuleTests shows that going above the score does not count.
		for(int i = 0; i < 9; i++)
		{
			h.Save(0, i).m_TotalScore = h.app.gameData[0][i].m_CompleteScore;
		}
		h.Go("click ThemeSelectionScreen BackButtonClick");
		Assert.Equal("MainScreen", h.Visible());
		h.Go("click MainScreen PlayButtonClick");
		Assert.Contains("ThemeButton02 open", h.Show());
		Assert.Contains("ThemeButton03 shut", h.Show());
		// The fill is 0.0625, and the text shows it as a percentage to one decimal: 6.25 becomes
		// "6.3%".
		Assert.Equal("6.3%", h.Text("ProgressText"));
		Assert.Equal(0.0625f, screen.m_ProgressFill.fillAmount);
		// Button indices start at 0, so index 1 is the second theme, "Fruits"; index 0 is
		// "Animals".
		h.Go("click ThemeSelectionScreen SelectButtonClick 1");
		Assert.Equal("LevelSelectionScreen", h.Visible());
		Assert.Equal("Fruits", h.Text("ThemeInfoText"));
	}

	[Fact]
	public void LevelSelectionOpensTheNextLevelOnceThePreviousReachesItsScore()
	{
		var h = World.Start();
		h.Go("click MainScreen PlayButtonClick", "click ThemeSelectionScreen SelectButtonClick 0");
		Assert.Contains("LevelButton1 open", h.Show());
		Assert.Contains("LevelButton2 shut", h.Show());
		Assert.Equal("Animals", h.Text("ThemeInfoText"));
		// 250 is the first level's completion score, as the "100 / 250" check in the next test
		// shows, so reaching it opens level 2.
		h.Save(0, 0).m_TotalScore = 250;
		h.Go("click LevelSelectionScreen BackButtonClick");
		Assert.Equal("ThemeSelectionScreen", h.Visible());
		h.Go("click ThemeSelectionScreen SelectButtonClick 0");
		Assert.Contains("LevelButton2 open", h.Show());
		Assert.Contains("LevelButton3 shut", h.Show());
		Assert.Equal("7.9%", h.Text("ProgressText"));
		h.Go("click LevelSelectionScreen SelectButtonClick 1");
		Assert.Equal("LevelInfoScreen", h.Visible());
		// Level index 1 is shown to the player as "#2".
		Assert.Equal("Animals #2", h.Text("LevelInfoText"));
	}

	[Fact]
	public void LevelInfoShowsProgressAndPlayLoadsTheTheme()
	{
		var h = World.Start();
		h.Save(0, 0).m_TotalScore = 100;
		h.Save(0, 0).m_TopScore = 80;
		h.Go("click MainScreen PlayButtonClick", "click ThemeSelectionScreen SelectButtonClick 0", "click LevelSelectionScreen SelectButtonClick 0");
		// The text shows the total over the completion score, and the fill is their ratio: 100 /
		// 250 = 0.40.
		Assert.Equal("100 / 250", h.Text("ProgressText"));
		Assert.Equal("80", h.Text("BestScoreText"));
		Assert.Contains("ProgressFill fill 0.40", h.Show());
		h.Go("click LevelInfoScreen BackButtonClick");
		Assert.Equal("LevelSelectionScreen", h.Visible());
		h.Go("click LevelSelectionScreen SelectButtonClick 0", "click LevelInfoScreen PlayButtonClick");
		Assert.Equal("GameScreen", h.Visible());
		// These counts come from the default tile texture.
		// TheGridAndTileTypesComeFromTheTextureSize shows how another size changes them.
		Assert.Equal(15, h.app.themeManager.transform.childCount);
		Assert.Equal(16, h.Tiles().Count);
	}

	[Fact]
	public void PlayingALevelToTheEndScoresAndSavesIt()
	{
		var h = World.Start();
		h.Go("click MainScreen PlayButtonClick", "click ThemeSelectionScreen SelectButtonClick 0", "click LevelSelectionScreen SelectButtonClick 0");
		h.Run("click LevelInfoScreen PlayButtonClick");
		// The tiles fly in. At 0.25 s the first tile has not landed, and by 0.55 s it sits at
		// m_EndPos.
		h.Wait(0.25f);
		var tile = h.Tiles()[0];
		Assert.NotEqual(tile.m_EndPos, tile.transform.position);
		h.Wait(0.3f);
		Assert.Equal(tile.m_EndPos, tile.transform.position);
		h.ClearAll();
		int score = h.app.game.score;
		// 16 tiles make 8 pairs, and the bounds allow 30 to 50 points per pair. 50 is 10 × (1 + 4)
		// with the multiplier at its cap.
		Assert.InRange(score, 8 * 30, 8 * 50);
		// The finished screen appears between 0.9 s and 1.1 s after the last pair is cleared.
		h.Wait(0.9f);
		Assert.Equal("GameScreen", h.Visible());
		h.Wait(0.2f);
		Assert.Equal("FinishedScreen", h.Visible());
		Assert.Equal(score.ToString(), h.app.m_Game.m_GameScreen.m_ScoreText.text);
		Assert.Equal(score, h.Save(0, 0).m_TopScore);
		// The total started at 0 and the score can reach up to 400, yet the total stops at the
		// completion score of 250.
		Assert.Equal(250, h.Save(0, 0).m_TotalScore);
		Assert.Contains("TopScore_00_00=" + score, File.ReadAllText(PlayerPrefs.path));
	}

	[Fact]
	public void RightDragTurnsTheViewAndMiddleDragZoomsWithinBounds()
	{
		var h = World.Start();
		h.Play();
		// Quaternion y is sin(θ/2), so sin 15° means a 30° turn about the vertical: one degree per
		// dragged pixel.
		h.Run("drag 30 0");
		var q = h.app.m_Game.m_CameraPivot.localRotation;
		Assert.Equal(Math.Sin(15 * Math.PI / 180), q.y, 4);
		var camera = h.app.m_Game.m_Camera.transform;
		h.Run("zoom 4");
		Assert.Equal(-11.5f, camera.localPosition.z, 4);
		// Zoom is clamped, so a large step in either direction stops the camera at z = −5 or z =
		// −15.
		h.Run("zoom 400");
		Assert.Equal(-5f, camera.localPosition.z);
		h.Run("zoom -400");
		Assert.Equal(-15f, camera.localPosition.z);
	}

	[Fact]
	public void PauseFliesTilesOutResumeBringsThemBackAndMenuAsks()
	{
		var h = World.Start();
		h.Play();
		h.ClearPair();
		h.Go("click GameScreen PauseButtonClick");
		Assert.Equal("PauseScreen", h.Visible());
		// Pausing deactivates the game root, which takes the tiles out of view.
		Assert.False(h.app.m_Game.m_GameRoot.gameObject.activeSelf);
		h.Go("click PauseScreen ResumeButtonClick");
		Assert.Equal("GameScreen", h.Visible());
		// One cleared pair leaves 14 of the 16 tiles, and resuming puts them back at their end
		// positions.
		Assert.Equal(14, h.Tiles().Count);
		Assert.Equal(h.Tiles()[0].m_EndPos, h.Tiles()[0].transform.position);
		// Back during play opens the pause screen, so the next two clicks land on PauseScreen.
		h.Go("back", "click PauseScreen SoundButtonClick", "click PauseScreen MusicButtonClick");
		Assert.Equal("Sound: off", h.Text("SoundButtonLabel"));
		Assert.Equal("Music: off", h.Text("MusicButtonLabel"));
		h.Go("click PauseScreen MenuButtonClick");
		Assert.Equal("Leave game", h.Text("TitleText"));
		h.Go("click YesNoDialogScreen NoButtonClick");
		Assert.Equal("PauseScreen", h.Visible());
		// On the leave-game dialog, back leaves the game. On the start-over dialog, back means No
		// (see BackOnTheStartOverDialogMeansNo).
		h.Go("click PauseScreen MenuButtonClick", "back");
		Assert.Equal("LevelSelectionScreen", h.Visible());
		// Leaving destroys every tile under the game root.
		Assert.Equal(0, h.app.m_Game.m_GameRoot.childCount);
	}

	[Fact]
	public void FinishedCountsTheTotalUpThenOffersAnAdAndRestarts()
	{
		var h = World.Start();
		h.Save(0, 0).m_TopScore = 500;
		h.Save(0, 0).m_TotalScore = 100;
		h.Play();
		h.ClearAll();
		// At 1.1 s the finished screen shows the stored best and the starting total. The total
		// then counts up, partway through by 1.8 s, with the points sound playing.
		h.Wait(1.1f);
		Assert.Equal("500", h.Text("BestScoreText"));
		Assert.Equal(h.app.game.score.ToString(), h.Text("ScoreText"));
		Assert.Equal("100 / 250", h.Text("ProgressText"));
		h.Wait(0.7f);
		Assert.InRange(int.Parse(h.Text("ProgressText").Split(' ')[0]), 101, 249);
		Assert.True(h.Playing("points"));
		// By 2.4 s the count has finished and a full-screen ad is requested. The total is 100 plus
		// a score of at least 240, capped at 250.
		Assert.Contains("ShowFullScreenAd", World.Log(() => h.Wait(0.6f)));
		Assert.Equal("250 / 250", h.Text("ProgressText"));
		h.Run("click FinishedScreen ShareButtonClick");
		Assert.True(h.Playing("button"));
		h.Go("click FinishedScreen RestartButtonClick");
		Assert.Equal("GameScreen", h.Visible());
		Assert.Equal(16, h.Tiles().Count);
		h.ClearAll();
		// Three seconds is long enough for the finished screen to come up again after the
		// restarted level is cleared.
		h.Wait(3f);
		h.Go("click FinishedScreen MenuButtonClick");
		Assert.Equal("LevelSelectionScreen", h.Visible());
	}

	[Fact]
	public void OptionsToggleTheMixerAndStartOverAsksFirst()
	{
		var h = World.Start();
		h.Go("click MainScreen OptionsButtonClick");
		Assert.Equal("Sound: on", h.Text("SoundButtonLabel"));
		h.Go("click OptionsScreen SoundButtonClick", "click OptionsScreen MusicButtonClick");
		Assert.Equal("Sound: off", h.Text("SoundButtonLabel"));
		Assert.Equal("Music: off", h.Text("MusicButtonLabel"));
		// A muted group sets its mixer volume to −80; turning sound back on sets it to 0.
		Assert.Equal(-80f, h.Volume("SoundVolume"));
		Assert.Equal(-80f, h.Volume("MusicVolume"));
		h.Go("click OptionsScreen SoundButtonClick");
		Assert.Equal(0f, h.Volume("SoundVolume"));
		h.Save(2, 3).m_TotalScore = 50;
		h.Go("click OptionsScreen StartOverButtonClick");
		Assert.Equal("Start over", h.Text("TitleText"));
		h.Go("click YesNoDialogScreen NoButtonClick");
		// Answering No on the start-over dialog keeps progress, and Yes clears it.
		Assert.Equal(50, h.Save(2, 3).m_TotalScore);
		h.Go("click OptionsScreen StartOverButtonClick", "click YesNoDialogScreen YesButtonClick");
		Assert.Equal("OptionsScreen", h.Visible());
		Assert.Equal(0, h.Save(2, 3).m_TotalScore);
		h.Go("click OptionsScreen BackButtonClick");
		Assert.Equal("MainScreen", h.Visible());
	}

	[Fact]
	public void HelpPagesWrapBothWaysAndLocalizeTheirTexts()
	{
		var h = World.Start();
		h.Go("click MainScreen HelpButtonClick");
		var help = h.app.m_ScreenParent.GetComponentsInChildren<HelpScreen>()[0];
		// The help pages wrap around: Next on page 3 goes to page 1, and Prev on page 1 goes to
		// page 3. Exactly one page is active at a time.
		foreach(var (command, page) in new[] { ("", 1), ("Next", 2), ("Next", 3), ("Next", 1), ("Prev", 3), ("Prev", 2) })
		{
			if(command != "")
			{
				h.Go("click HelpScreen " + command + "ButtonClick");
			}
			Assert.Equal(h.app.localization.GetString("help" + page + "_text"), h.Text("DescriptionText"));
			Assert.True(help.m_Pages[page - 1].activeSelf);
			Assert.Equal(1, help.m_Pages.Count(p => p.activeSelf));
		}
		for(int i = 1; i <= 3; i++)
		{
			// Each LocalizeText handler fills the description with the localized help text, never
			// the raw key.
			h.Run("click HelpScreen LocalizeText" + i);
			Assert.Equal(h.app.localization.GetString("help" + i + "_text"), help.m_DescriptionText.text);
			Assert.DoesNotContain("_text", help.m_DescriptionText.text);
		}
		h.Go("click HelpScreen BackButtonClick");
		Assert.Equal("MainScreen", h.Visible());
	}

	[Fact]
	public void ProgressAndMuteFlagsSurviveARestart()
	{
		var h = World.Start();
		h.Go("click MainScreen OptionsButtonClick", "click OptionsScreen MusicButtonClick");
		h.Save(4, 6).m_TopScore = 77;
		h.Save(4, 6).m_TotalScore = 66;
		h.Run("quit");
		// keepProgress starts the new world on the same PlayerPrefs file, so the mute flags and
		// scores are read back from it.
		h = World.Start(keepProgress: true);
		Assert.True(h.app.saveData.musicMute);
		Assert.False(h.app.saveData.soundMute);
		Assert.Equal(-80f, h.Volume("MusicVolume"));
		Assert.Equal(77, h.Save(4, 6).m_TopScore);
		Assert.Equal(66, h.Save(4, 6).m_TotalScore);
	}

	[Fact]
	public void LabelsAreLocalizedOnEveryShowFromTheSystemLanguageElseEnglish()
	{
		var h = World.Start();
		Assert.Equal("Play", h.Text("PlayButtonLabel"));
		// A key with no entry comes back unchanged.
		Assert.Equal("no_such_key", h.app.localization.GetString("no_such_key"));
		var culture = CultureInfo.CurrentUICulture;
		try
		{
			// The French file defines only play_button, so help_button shows its key. German has
			// no file, so the labels fall back to English. The labels update only when the main
			// screen is shown again.
			Resources.Add("Localizations/French", new TextAsset("play_button=Jouer"));
			CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
			h.app.localization.OnAppInit();
			h.Go("click MainScreen AboutButtonClick", "click App SwitchScreen MainScreen");
			Assert.Equal("Jouer", h.Text("PlayButtonLabel"));
			Assert.Equal("help_button", h.Text("HelpButtonLabel"));
			CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
			h.app.localization.OnAppInit();
			h.Go("click MainScreen AboutButtonClick", "click App SwitchScreen MainScreen");
			Assert.Equal("Play", h.Text("PlayButtonLabel"));
		}
		finally
		{
			CultureInfo.CurrentUICulture = culture;
		}
	}

	[Fact]
	public void ASoundPlaysOncePerGroupAndLaterOnesWait()
	{
		var h = World.Start();
		h.app.soundController.Play("select");
		h.app.soundController.Play("select");
		h.app.soundController.Play("burn");
		// Of two selects and one burn, only one source plays at a time. Burn waits until select
		// ends, between 0.1 s and 0.2 s later.
		Assert.Single(h.app.soundController.GetComponentsInChildren<AudioSource>(), s => s.isPlaying);
		Assert.True(h.Playing("select"));
		h.Wait(0.1f);
		Assert.False(h.Playing("burn"));
		h.Wait(0.1f);
		Assert.False(h.Playing("select"));
		Assert.True(h.Playing("burn"));
		Assert.Contains("Sound with name \"nothing\" not found", World.Log(() => h.app.soundController.Play("nothing")));
	}

	[Fact]
	public void MusicPlaysThePlaylistInOrderAndStartsOver()
	{
		var h = World.Start();
		var source = h.app.m_MusicController.GetComponent<AudioSource>();
		Assert.Equal("Music1", source.clip.name);
		// The clips change at 60 s, 150 s and 225 s, and after the third clip the playlist starts
		// again at Music1.
		h.Wait(60f);
		Assert.Equal("Music2", source.clip.name);
		h.Wait(90f);
		Assert.Equal("Music3", source.clip.name);
		h.Wait(75f);
		Assert.Equal("Music1", source.clip.name);
		Assert.True(source.isPlaying);
	}

	[Fact]
	public void TheBannerShowsWhileTheWindowIsVisibleAndHidesInPlay()
	{
		Host h = null;
		var log = World.Log(() => h = World.Start());
		// Starting the game shows the banner, and the log records both the show call and the
		// opened event.
		Assert.Contains("Appodeal.show(16)", log);
		Assert.Contains("banner opened", log);
		log = World.Log(() => h.Play());
		Assert.Contains("Appodeal.hide(16)", log);
		Assert.False(h.app.windowVisible);
		log = World.Log(() => h.Go("click GameScreen PauseButtonClick"));
		Assert.Contains("Appodeal.show(16)", log);
		Assert.True(h.app.m_WindowAnimator.GetBool("Visible"));
	}

	[Fact]
	public void TheBackgroundCameraMakesTheLongerSideOneUnit()
	{
		var h = World.Start();
		var camera = h.app.transform.parent.GetComponentsInChildren<BackgroundCamera>()[0].GetComponent<Camera>();
		// At 720×1280 the longer side is the height, so a half-height of 0.5 spans one unit. At
		// 1920×1080 the width is longer, so the size becomes 0.5 × 1080 / 1920 = 0.28125.
		Assert.Equal(0.5f, camera.orthographicSize);
		try
		{
			Screen.width = 1920;
			Screen.height = 1080;
			h.Wait(Host.FrameTime);
			Assert.Equal(0.28125f, camera.orthographicSize);
		}
		finally
		{
			Screen.width = 720;
			Screen.height = 1280;
		}
	}

	[Fact]
	public void UnlockAllOpensEveryLevelAndTheme()
	{
		var h = World.Start();
		h.app.saveData.UnlockAll();
		h.Go("click MainScreen PlayButtonClick");
		Assert.DoesNotContain(" shut", h.Show());
		Assert.Equal("100.0%", h.Text("ProgressText"));
		// Index 15 is the last theme button, and all its levels are open too.
		h.Go("click ThemeSelectionScreen SelectButtonClick 15");
		Assert.DoesNotContain(" shut", h.Show());
	}

	[Fact]
	public void TheOkDialogShowsItsTextAndOkRunsTheCallback()
	{
		var h = World.Start();
		bool ran = false;
		h.app.ShowOkDialogScreen("Saved", "Your progress is kept.", () => ran = true);
		// The wait lets the dialog's show transition finish before its texts are read.
		h.Wait(0.6f);
		Assert.Equal("OkDialogScreen", h.Visible());
		Assert.Equal("Saved", h.Text("TitleText"));
		Assert.Equal("Your progress is kept.", h.Text("MessageText"));
		Assert.Equal("OK", h.Text("OkButtonLabel"));
		h.Run("click OkDialogScreen OkButtonClick");
		Assert.True(ran);
	}
}
