/*
 * Test helpers that start a fresh Host, feed it text commands and read back its screen output and
 * game state. Start deletes saved prefs unless asked to keep them and seeds Unity's random
 * generator with a fixed value so random draws repeat between runs. The extension methods then
 * step through menus, tap matching tiles and read save data, mixer volumes and playing sounds, and
 * Log captures console output.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's scene through its Host, as a user types commands.
/// </summary>
static class World
{
	public static Host Start(bool keepProgress = false)
	{
		if(!keepProgress)
		{
			// Deleting the prefs file makes each test start with no saved progress.
			File.Delete(PlayerPrefs.path);
		}
		UnityEngine.Random.InitState(7);
		return new Host();
	}

	/// <summary>
	/// Each command, then time for the screen transition.
	/// </summary>
	public static void Go(this Host h, params string[] commands)
	{
		foreach(var c in commands)
		{
			h.Run(c);
			h.Wait(0.6f);
		}
	}

	public static string Visible(this Host h)
	{
		// Takes the first output line and strips brackets at either end, so "[MainScreen]" becomes
		// "MainScreen".
		return h.Show().Split('\n')[0].Trim('[', ']');
	}

	public static string Text(this Host h, string name)
	{
		// Returns the text after "name: " on the first matching line and throws if no line
		// matches.
		return h.Show().Split('\n').First(l => l.StartsWith(name + ": ")).Substring(name.Length + 2);
	}

	public static void Play(this Host h, int level = 0)
	{
		h.Go("click MainScreen PlayButtonClick", "click ThemeSelectionScreen SelectButtonClick 0",
			"click LevelSelectionScreen SelectButtonClick " + level, "click LevelInfoScreen PlayButtonClick");
	}

	public static void ClearPair(this Host h)
	{
		var a = h.Tiles()[0];
		h.Tap(a);
		// First throws if no other tile shares the first tile's m_TileIndex.
		h.Tap(h.Tiles().First(t => t != a && t.m_TileIndex == a.m_TileIndex));
	}

	public static void ClearAll(this Host h)
	{
		while(h.Tiles().Count > 0)
		{
			h.ClearPair();
		}
	}

	public static float Multiplier(this Host h)
	{
		// fillAmount runs from 0 to 1, so 0.5 reads as a multiplier of 2.
		return h.app.m_Game.m_GameScreen.m_MultiplierFill.fillAmount * 4f;
	}

	public static LevelSaveData Save(this Host h, int theme, int level)
	{
		return h.app.saveData.gameSaveData[theme][level];
	}

	public static float Volume(this Host h, string name)
	{
		float v;
		// GetFloat returns false for a name the mixer doesn't expose, failing the test.
		Assert.True(h.app.saveData.m_AudioMixer.GetFloat(name, out v));
		return v;
	}

	public static bool Playing(this Host h, string clip)
	{
		return h.app.soundController.GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying && s.clip.name == clip);
	}

	public static string Log(Action a)
	{
		var old = Console.Out;
		var w = new StringWriter();
		Console.SetOut(w);
		try
		{
			a();
		}
		finally
		{
			// Restoring in finally keeps the console redirect from outliving an action that
			// throws.
			Console.SetOut(old);
		}
		return w.ToString();
	}
}
