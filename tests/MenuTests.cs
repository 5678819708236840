/*
 * Tests for the splash, the menu, saving and loading, and options. Menu buttons are pressed by
 * their text through the click and rclick commands. Save slots are files savegameN.txt under
 * Game.dataPath with a level name in PlayerPrefs "SlotN", and slot 0 is the autosave written on
 * every level load.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Splash, start, menu, save and load, options.</summary>
public class MenuTests
{
	[Fact]
	public void SplashShowsLogoThenTitleThenGivesWayToTheMenu()
	{
		Game.Start();
		Game.Play("wait 5");
		Assert.Contains("logo", Game.Textures());
		// The menu is not drawn yet, while the player already exists.
		Assert.DoesNotContain("continue();", Game.Texts());
		Assert.NotNull(Game.Find("Player"));
		Game.Play("press W\nwait 120");
		// After about 125 frames the title shows; W is ignored and the turn stays 0.
		Assert.Contains("title", Game.Textures());
		Assert.False(statics.playerActive);
		Assert.Equal(0, statics.turn);
		Game.Play("wait 130");
		Assert.Null(Game.Find("SplashScreen"));
		Assert.Contains("continue();", Game.Texts());
		Assert.True(statics.playerActive);
	}

	[Fact]
	public void StartBeginsNewGameThenContinuesFromTheAutosave()
	{
		Game.Start();
		Game.Play(Game.Begin);
		Assert.Equal("test2", Application.loadedLevelName);
		// StartIn(3) begins from an autosave of test3, so the player starts at (0, 0) on the
		// platforms.
		Game.StartIn(3);
		Game.Play("wait 5");
		Assert.Equal("test3", Application.loadedLevelName);
		Assert.True(Game.Off("Player", 0, 0) < 0.1f);
		Assert.NotNull(Game.Find("Platform"));
	}

	[Fact]
	public void EscapeOpensAndClosesTheMenuAndExitQuits()
	{
		Game.Start();
		Game.Play(Game.Begin + "press Escape\nwait 1");
		Assert.True(MainMenu.menuActive);
		Assert.Contains("continue();", Game.Texts());
		Game.Play("press Escape\nwait 1");
		Assert.False(MainMenu.menuActive);
		Assert.Contains("Turn: 0", Game.Texts());
		string output = Game.Play("press Escape\nwait 1\nclick exit();\nwait 1\nclick confirm();\nwait 5");
		// Play writes "quit" when the game ends, and PlayerPrefs is saved to PlayerPrefs.txt.
		Assert.EndsWith("quit\n", output.Replace("\r", ""));
		Assert.True(File.Exists(Path.Combine(Game.dataPath, "PlayerPrefs.txt")));
	}

	[Fact]
	public void RestartReloadsTheAutosaveAndNewGameResetsProgress()
	{
		Game.Start();
		Game.Play(Game.Begin + "press Q\nwait 20");
		Assert.Equal(1, PlayerStatus.pick[0]);
		// Restart reloads the autosave, so pick[0] goes back to 0 and the PickUp returns.
		Game.Play("press Escape\nwait 1\nclick restart();\nwait 1\nclick confirm();\nwait 100");
		Assert.Equal(0, PlayerStatus.pick[0]);
		Assert.True(Game.Off("Player", 0, 0) < 0.1f);
		Assert.NotNull(Game.Find("PickUp"));
		PlayerStatus.exp = 500;
		PlayerStatus.maxRange = 2;
		Game.Play("press Escape\nwait 1\nclick newGame();\nwait 1\nclick confirm();\nwait 5");
		Assert.Equal(0, PlayerStatus.exp);
		Assert.Equal(0, PlayerStatus.maxRange);
		Assert.False(MainMenu.menuActive);
	}

	[Fact]
	public void SaveCopiesTheAutosaveToASlotAndLoadRestoresIt()
	{
		Game.Start();
		Game.Play(Game.Begin + "press Escape\nwait 1\nclick save();\nwait 1\nclick Slot3();\nwait 1\nclick save();\nwait 1");
		// Saving to slot 3 copies slot 0's file line for line.
		Assert.Equal(Game.Save(0), Game.Save(3));
		Assert.Contains("//test2", Game.Texts());
		Assert.Contains("//empty", Game.Texts());
		Game.Play("click cancel();\nwait 1\nclick continue();\nwait 1\npress A\nwait 20\npress W\nwait 20");
		Assert.Equal(1, PlayerStatus.maxRange);
		Assert.Equal(1, PlayerStatus.pick[0]);
		Game.Play("press Escape\nwait 1\nclick load();\nwait 1\nclick Slot3();\nwait 100");
		Assert.Equal(0, PlayerStatus.maxRange);
		Assert.Equal(0, PlayerStatus.pick[0]);
		Assert.False(MainMenu.menuActive);
	}

	[Fact]
	public void LoadRefusesASaveWhoseChecksumDoesNotMatch()
	{
		Game.Start();
		Game.Play(Game.Begin + "press Q\nwait 20");
		string[] lines = File.ReadAllLines(Path.Combine(Game.dataPath, "savegame0.txt"));
		// The fifth line is replaced with encrypt(9), so the checksum fails and loading is
		// refused: lives, pick[0] and level index 2 stay as they were.
		lines[4] = SaveLoad.encrypt(9).ToString();
		File.WriteAllLines(Path.Combine(Game.dataPath, "savegame4.txt"), lines);
		PlayerPrefs.SetString("Slot4", "test2");
		Game.Play("press Escape\nwait 1\nclick load();\nwait 1\nclick Slot4();\nwait 5");
		Assert.Equal(3, PlayerStatus.lives);
		Assert.Equal(1, PlayerStatus.pick[0]);
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void LoadSetsTheMultiplierOfTheSavedLevelAndNewGameResetsIt()
	{
		Game.StartIn(2, 5);
		Game.Play(Game.Begin + "hold 50 F\nwait 20");
		Game.Fire(Game.EnemyShot, 1, 0, 0, 0, "enemy");
		Game.Play("hold 20 F");
		Assert.Equal(9, PlayerStatus.plHealth);
		// The same enemy shot takes 1 health before newGame and 2 after it, showing the multiplier
		// from the loaded level being reset.
		Game.Play("press Escape\nwait 1\nclick newGame();\nwait 1\nclick confirm();\nwait 100\nhold 50 F\nwait 20");
		Game.Fire(Game.EnemyShot, 1, 0, 0, 0, "enemy");
		Game.Play("hold 20 F");
		Assert.Equal(8, PlayerStatus.plHealth);
	}

	[Fact]
	public void OptionsStepBothWaysApplyStoresAndCancelRestores()
	{
		Game.Start();
		// A click steps forward and an rclick steps back. Quality moves Fastest → Simple in two
		// steps, resolution wraps from 1024 x 768 to 1600 x 1200, and volume goes from 5 to 4.
		Game.Play("wait 260\nclick options();\nwait 1\nclick changeQuality();\nclick changeQuality();\nrclick changeResolution();\nclick fullscreen();\nrclick changeVolume()\nwait 1");
		Assert.Contains("//Simple", Game.Texts());
		Assert.Contains("//1600 x 1200", Game.Texts());
		Assert.Contains("//True", Game.Texts());
		Assert.Contains("//4", Game.Texts());
		// Cancel restores the shown values to what was applied.
		Game.Play("click cancel();\nwait 1\nclick options();\nwait 1");
		Assert.Contains("//Fastest", Game.Texts());
		Assert.Contains("//1024 x 768", Game.Texts());
		// Stepping back from Fastest wraps to level 5, and 1024 x 768 → 1152 x 864 is stored as
		// index 1. Volume 5 → 6 gives a listener volume of 6 / 5 × 0.25 = 0.3.
		Game.Play("rclick changeQuality();\nclick changeResolution();\nclick fullscreen();\nclick changeVolume()\nclick apply();\nwait 1");
		Assert.Equal(5, PlayerPrefs.GetInt("quality", -1));
		Assert.Equal(1, PlayerPrefs.GetInt("currentResolution", -1));
		Assert.Equal(0, PlayerPrefs.GetInt("windowed", -1));
		Assert.Equal(6, PlayerPrefs.GetInt("audioVolume", -1));
		Assert.Equal(1152, Screen.width);
		Assert.Equal(864, Screen.height);
		Assert.True(Screen.fullScreen);
		Assert.Equal(5, QualitySettings.GetQualityLevel());
		Assert.Equal(6 / 5f * 0.25f, AudioListener.volume, 3);
	}
}
