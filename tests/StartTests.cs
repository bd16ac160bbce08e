/*
 * Checks the start of the game. The splash gives way to Title after two seconds, or at once on a
 * tap, and a single LoadToBlack and OneShot carry over into Title. Ending the input or pressing
 * Quit loads the Quit scene, ends the player and writes the prefs to a file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashGivesTitleAfterTwoSecondsKeepingLoadToBlackAndOneShot()
	{
		Game.Boot();
		Game.Do("wait 1.9");
		Assert.Equal("Splash", Game.Scene);
		Game.Do("wait 0.2");
		Assert.Equal("Title", Game.Scene);
		Assert.NotNull(GameObject.Find("LoadToBlack"));
		Assert.NotNull(GameObject.Find("OneShot"));
		// Exactly one LoadToBlack may exist after the scene change.
		Assert.Single(Player.Named("LoadToBlack"));
		Game.Ltb.StartCoroutine(Game.Ltb.LoadScene("PC Chests"));
		Game.Do("wait 0.1");
		Assert.Equal("Chests", Game.Scene);
	}

	[Fact]
	public void ATapOnTheSplashGivesTitleAtOnce()
	{
		Game.Boot();
		Game.SoundOn();
		Game.Do("click SplashScreen");
		Assert.Equal("Title", Game.Scene);
		Assert.Contains("PlayOneShot confirm volume 1", Game.Log);
		// The tap changes the scene without waiting for the splash timer.
		Assert.True(Time.time < 0.1f);
	}

	[Fact]
	public void EndOfInputLoadsQuitWhichEndsTheApplicationWithPrefsSaved()
	{
		Game.Boot();
		Game.Do("wait 0.1");
		PlayerPrefs.SetInt("Music", 1);
		Host.End();
		Assert.Contains("LoadScene(Quit); called", Game.Log);
		Assert.Equal("Quit", Game.Scene);
		Assert.True(Player.ended);
		// Each prefs entry is written as tab-separated type, key and value, and AsiF1 is present
		// although this test never set it.
		Assert.Contains("int\tMusic\t1", File.ReadAllText(Game.PrefsFile));
		Assert.Contains("string\tAsiF1\tavailable", File.ReadAllText(Game.PrefsFile));
	}

	[Fact]
	public void TheQuitButtonEndsTheApplication()
	{
		Game.Boot();
		Game.Do("click SplashScreen", "click Quit", "wait 0.1");
		Assert.Equal("Quit", Game.Scene);
		Assert.True(Player.ended);
		Assert.True(File.Exists(Game.PrefsFile));
	}
}
