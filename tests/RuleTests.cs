/*
 * Checks the numeric rules and edge cases under the screens, using the same Host commands as the
 * end-to-end tests: unlock thresholds, the score multiplier and its decay bands, total capping,
 * parsing of localization files, sound queuing, input during transitions and dialogs, the
 * full-screen ad interval, the tile atlas layout, and touch input. Several tests hold the mouse or
 * touches across single frames with Wait(Host.FrameTime), so that a value can be read between
 * pressing and releasing.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the game rests on.
/// </summary>
public class RuleTests
{
	[Fact]
	public void LevelsOpenAtOrAboveTheirScoreButThemesOnlyAtEquality()
	{
		var h = World.Start();
		for(int i = 0; i < 9; i++)
		{
			// One point over the completion score still opens the next level, but theme 2 stays
			// shut.
			h.Save(0, i).m_TotalScore = h.app.gameData[0][i].m_CompleteScore + 1;
		}
		h.Go("click MainScreen PlayButtonClick");
		Assert.Contains("ThemeButton02 shut", h.Show());
		h.Go("click ThemeSelectionScreen SelectButtonClick 0");
		Assert.DoesNotContain(" shut", h.Show());
	}

	[Fact]
	public void PointsAreTenTimesOnePlusTheMultiplierWhichStepsByThreeQuartersUpToFour()
	{
		var h = World.Start();
		h.Play();
		var a = h.Tiles()[0];
		var b = h.Tiles().First(t => t != a && t.m_TileIndex == a.m_TileIndex);
		h.Tap(a);
		// Holding the button on the twin for one frame lets the multiplier be read just before the
		// release scores the pair.
		Input.mousePosition = h.ScreenPoint(b);
		Input.SetMouseButton(0, true);
		h.Wait(Host.FrameTime);
		float m = h.Multiplier();
		Input.SetMouseButton(0, false);
		h.Wait(Host.FrameTime);
		Assert.Equal((int)(10f * (1f + m)), h.app.game.score);
		// A match adds 0.75 to the multiplier, and one frame of decay in the top band (0.5 per
		// second) comes off it.
		Assert.Equal(m + 0.75f - 0.5f * Host.FrameTime, h.Multiplier(), 4);
		h.ClearAll();
		var popups = h.app.m_Game.m_GameScreen.GetComponentsInChildren<UnityEngine.UI.Text>().Where(t => t.name == "ScorePopup(Clone)");
		// The multiplier stays a little under its cap of 4 because of decay, so 10 × (1 + 3.9…)
		// truncates to 49.
		Assert.Equal(49, popups.Max(t => int.Parse(t.text)));
	}

	[Fact]
	public void TheMultiplierDecaysMoreSlowlyInLowerBandsAndStopsAtZero()
	{
		var h = World.Start();
		h.Play();
		h.ClearPair();
		h.ClearPair();
		// Each pair is a starting multiplier and its decay per second. Each start sits in one band
		// for the whole half second: from 2.8, 0.4 × 0.5 = 0.2 gives 2.6.
		foreach(var (from, rate) in new[] { (3.5f, 0.5f), (2.8f, 0.4f), (1.8f, 0.333f), (0.8f, 0.285f) })
		{
			while(h.Multiplier() > from)
			{
				h.Wait(Host.FrameTime);
			}
			float m = h.Multiplier();
			h.Wait(0.5f);
			Assert.Equal(m - rate * 0.5f, h.Multiplier(), 3);
		}
		var a = h.Tiles()[0];
		h.Tap(a);
		Input.mousePosition = h.ScreenPoint(h.Tiles().First(t => t != a && t.m_TileIndex == a.m_TileIndex));
		Input.SetMouseButton(0, true);
		while(h.Multiplier() > 0f)
		{
			h.Wait(Host.FrameTime);
		}
		int score = h.app.game.score;
		Input.SetMouseButton(0, false);
		h.Wait(Host.FrameTime);
		// With the multiplier at 0 a pair still scores 10 × (1 + 0) = 10.
		Assert.Equal(score + 10, h.app.game.score);
		h.Wait(5f);
		Assert.Equal(0f, h.Multiplier());
		var label = h.app.m_Game.m_GameScreen.m_MultiplierLabel1;
		// The inactive tier labels are scaled to 0.9, and the active one to 1.1.
		Assert.Equal(0.9f, label.localScale.x);
	}

	[Fact]
	public void TheTierLabelAndBackingFollowTheMultiplier()
	{
		var h = World.Start();
		h.Play();
		var screen = h.app.m_Game.m_GameScreen;
		Assert.Equal(1.1f, screen.m_MultiplierLabel2.localScale.x);
		Assert.Equal(0.9f, screen.m_MultiplierLabel3.localScale.x);
		Assert.Equal(1f, screen.m_MultiplierBack2.localScale.x);
		h.ClearPair();
		h.ClearPair();
		// After two pairs and half a second of decay, the multiplier is in the next tier, so the
		// highlight and backing move from tier 2 to tier 3.
		h.Wait(0.5f);
		Assert.Equal(1.1f, screen.m_MultiplierLabel3.localScale.x);
		Assert.Equal(0.9f, screen.m_MultiplierLabel2.localScale.x);
		Assert.Equal(1f, screen.m_MultiplierBack3.localScale.x);
		Assert.Equal(0f, screen.m_MultiplierBack2.localScale.x);
	}

	[Fact]
	public void TheTotalIsCappedAtTheCompletionScoreAndAHigherBestIsKept()
	{
		var h = World.Start();
		h.Save(0, 0).m_TopScore = 1000;
		h.Save(0, 0).m_TotalScore = 240;
		h.Play();
		h.ClearAll();
		h.Wait(1.1f);
		Assert.Equal(1000, h.Save(0, 0).m_TopScore);
		// 240 plus the level's score is capped at 250, and the existing best of 1000 is higher
		// than the new score.
		Assert.Equal(250, h.Save(0, 0).m_TotalScore);
		h.Wait(1.5f);
		Assert.False(h.Playing("points"));
	}

	[Fact]
	public void LocalizationSkipsCommentsAndKeylessLinesAndKeepsLaterEquals()
	{
		var h = World.Start();
		var culture = CultureInfo.CurrentUICulture;
		try
		{
			// The French text holds a comment, a value containing '=', an empty line, a line
			// without '=', a line without a key, escape sequences, and a repeated key.
			Resources.Add("Localizations/French", new TextAsset("// a=comment\r\nkey = a=b\n\n no key line\n=novalue\nurl=first\nesc=one\\ntwo\\tthree\nurl=x // y"));
			CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
			var log = World.Log(() => h.app.localization.OnAppInit());
			Assert.Contains("Wrong format at line 2", log);
			Assert.Contains("Wrong format at line 3", log);
			// Three strings are loaded: key, esc and url. The second url line replaces the first.
			Assert.Contains("Loaded 3 localized strings", log);
			// The comment line adds no key, so looking up "// a" just returns the key itself.
			Assert.Equal("// a", h.app.localization.GetString("// a"));
			Assert.Equal("a=b", h.app.localization.GetString("key"));
			Assert.Equal("one\ntwo\tthree", h.app.localization.GetString("esc"));
			// The later value wins, and " // y" inside a value is kept as text rather than read as
			// a comment.
			Assert.Equal("x // y", h.app.localization.GetString("url"));
		}
		finally
		{
			CultureInfo.CurrentUICulture = culture;
		}
	}

	[Fact]
	public void AQueuedSoundWaitsForItsDelayAndARepeatWithinTheClipIsDropped()
	{
		var h = World.Start();
		var sound = h.app.soundController;
		sound.Play("select");
		sound.Play("burn", 0.5f);
		h.Wait(0.3f);
		// Select has ended by 0.3 s, and burn is still waiting out its 0.5 s delay; it is playing
		// by 0.55 s.
		Assert.False(h.Playing("select"));
		Assert.False(h.Playing("burn"));
		h.Wait(0.25f);
		Assert.True(h.Playing("burn"));
		sound.Play("started", 0f);
		// The repeat at 0.5 s falls inside the first clip and is dropped. The one at 2 s plays, so
		// the clip is heard from 2.1 s and has stopped by 3.1 s.
		sound.Play("started", 0.5f);
		sound.Play("started", 2f);
		h.Wait(1.1f);
		Assert.False(h.Playing("started"));
		h.Wait(1f);
		Assert.True(h.Playing("started"));
		h.Wait(1f);
		Assert.False(h.Playing("started"));
	}

	[Fact]
	public void AnUnknownScreenNameLeavesTheCurrentScreenUp()
	{
		var h = World.Start();
		h.Go("click App SwitchScreen NoSuchScreen");
		Assert.Equal("MainScreen", h.Visible());
	}

	[Fact]
	public void ClicksDuringATransitionAreIgnored()
	{
		var h = World.Start();
		h.Run("click MainScreen OptionsButtonClick");
		// Options has started its transition, so this click and the back click at 0.1 s are both
		// ignored.
		h.Run("click MainScreen HelpButtonClick");
		h.Wait(0.1f);
		h.Run("click OptionsScreen BackButtonClick");
		h.Wait(0.5f);
		Assert.Equal("OptionsScreen", h.Visible());
	}

	[Fact]
	public void BackOnTheStartOverDialogMeansNo()
	{
		var h = World.Start();
		h.Save(1, 1).m_TotalScore = 5;
		h.Go("click MainScreen OptionsButtonClick", "click OptionsScreen StartOverButtonClick", "back");
		Assert.Equal("OptionsScreen", h.Visible());
		Assert.Equal(5, h.Save(1, 1).m_TotalScore);
	}

	[Fact]
	public void TheFullScreenAdShowsAtMostOncePerFiveMinutes()
	{
		var h = World.Start();
		// Waiting 300 s lets five minutes pass, so the first full-screen ad is shown.
		h.Wait(300f);
		h.Play();
		h.ClearAll();
		var log = World.Log(() => h.Wait(3f));
		Assert.Contains("Appodeal.show(129)", log);
		Assert.Contains("Interstitial opened", log);
		Assert.Contains("Non skippable video opened", log);
		h.Go("click FinishedScreen RestartButtonClick");
		h.ClearAll();
		log = World.Log(() => h.Wait(3f));
		// The second finish still asks for an ad, but it is not shown this soon after the first.
		Assert.Contains("ShowFullScreenAd", log);
		Assert.DoesNotContain("Appodeal.show(129)", log);
	}

	[Fact]
	public void TheGridAndTileTypesComeFromTheTextureSize()
	{
		var h = World.Start();
		Resources.Add("TileTextures/Animals", new Texture2D(768, 512));
		h.Play();
		// Reading the offset below, a 768×512 texture is a 3×2 grid. Like the default 4×4 grid
		// with its 15 types, it gives one type fewer than the cells: 5.
		Assert.Equal(5, h.app.themeManager.transform.childCount);
		var counts = h.Tiles().GroupBy(t => t.m_TileIndex).OrderBy(g => g.Key).Select(g => g.Count());
		// Sixteen tiles are 8 pairs over 5 types, so the first three types get two pairs each and
		// the last two get one.
		Assert.Equal(new[] { 4, 4, 4, 2, 2 }, counts);
		h.Tap(h.Tiles().First(t => t.m_TileIndex == 4));
		// The vector is cell width, height, x and y. Tile 4 is in column 4 mod 3 = 1 and row 1
		// from the top, so x = 1/3 and y = 1 − 2 × 0.5 = 0.
		Assert.Equal(new Vector4(1f / 3f, 0.5f, 1f / 3f, 0f), h.app.m_Game.m_GameScreen.m_TileSelection.material.GetVector("_TileOffset"));
	}

	[Fact]
	public void SelectingATileShowsItsCellOfTheAtlas()
	{
		var h = World.Start();
		h.Play();
		var screen = h.app.m_Game.m_GameScreen;
		Assert.False(screen.m_SelectionBack.gameObject.activeSelf);
		h.Tap(h.Tiles().First(t => t.m_TileIndex == 5));
		Assert.True(screen.m_SelectionBack.gameObject.activeSelf);
		// In the default 4×4 grid, tile 5 is in column 1 and row 1 from the top: x = 0.25 and y =
		// 1 − 2 × 0.25 = 0.5.
		Assert.Equal(new Vector4(0.25f, 0.25f, 0.25f, 0.5f), screen.m_TileSelection.material.GetVector("_TileOffset"));
	}

	[Fact]
	public void TappingTheSelectedOrABurntTilePicksNothing()
	{
		var h = World.Start();
		h.Play();
		var a = h.Tiles()[0];
		h.Tap(a);
		// The second tap on the selected tile scores nothing, and the following tap on its twin
		// still matches it.
		h.Tap(a);
		Assert.Equal(0, h.app.game.score);
		Assert.Equal(16, h.Tiles().Count);
		h.Tap(h.Tiles().First(t => t != a && t.m_TileIndex == a.m_TileIndex));
		int score = h.app.game.score;
		h.Tap(a);
		Assert.Equal(score, h.app.game.score);
		Assert.False(h.app.m_Game.m_GameScreen.m_SelectionBack.gameObject.activeSelf);
		var clip = a.GetComponent<MeshRenderer>().sharedMaterial;
		// A burning tile's alpha clip lies between 0.5 and 0.99, while the marked material stays
		// at 1. After 0.8 s both tiles are gone.
		Assert.InRange(clip.GetFloat("_AlphaClip"), 0.5f, 0.99f);
		Assert.Equal(1f, h.app.themeManager.tileMarkedMaterial.GetFloat("_AlphaClip"));
		h.Wait(0.8f);
		Assert.Equal(14, h.app.m_Game.m_GameRoot.childCount);
	}

	[Fact]
	public void OneFingerDragTurnsAndTwoFingerPinchZooms()
	{
		var h = World.Start();
		h.Play();
		Input.touchSupported = true;
		// The finger moves 100 px and then 30 px, yet the view turns 30°, matching the second move
		// alone. No tile is picked.
		foreach(var (phase, x) in new[] { (TouchPhase.Began, 300f), (TouchPhase.Moved, 400f), (TouchPhase.Moved, 430f), (TouchPhase.Ended, 430f) })
		{
			Input.touches = new[] { new Touch { phase = phase, position = new Vector2(x, 600f) } };
			h.Wait(Host.FrameTime);
		}
		Assert.Equal(Math.Sin(15 * Math.PI / 180), h.app.m_Game.m_CameraPivot.localRotation.y, 4);
		Assert.Equal(0, h.app.game.score);
		foreach(var spread in new[] { 50f, 100f })
		{
			Input.touches = new[] { new Touch { position = new Vector2(350f - spread, 600f) }, new Touch { position = new Vector2(350f + spread, 600f) } };
			h.Wait(Host.FrameTime);
		}
		// The spread between the fingers grows from 100 to 200 px, so the camera distance falls
		// from 12.5 by 100 / 300 × 10 ≈ 3.33.
		Assert.Equal(12.5f - 100f / 300f * 10f, -h.app.m_Game.m_Camera.transform.localPosition.z, 4);
	}
}
