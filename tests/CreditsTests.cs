/*
 * Drives the Credits scene the way a player would. It boots, sets prefs for a 2x2 puzzle with or
 * without a save, loads Credits, and runs typed commands whose printed output is read back from
 * Game.Log. The tests cover the link and level buttons, the cheat toggle, fetching the code from
 * the locally served page, and the sound and music settings.
 */
using System.Diagnostics;
using UnityEngine;
using Xunit;

public class CreditsTests
{
	/// <summary>
	/// The save flag decides whether HasSave is set, and that decides whether Continue is enabled.
	/// </summary>
	static void AtCredits(bool save)
	{
		Game.Boot();
		Game.Chosen("Mediterranean", "MedF1", save);
		Game.Do("click SplashScreen");
		Application.LoadLevel("Credits");
		Game.Do("wait 0.1");
	}

	static string Text(string name) { return Game.Get<GUIText>(name).text; }

	/// <summary>
	/// Credits is loaded again before each navigation, because the previous click left the scene.
	/// </summary>
	static void Again(string command)
	{
		Application.LoadLevel("Credits");
		Game.Do("wait 0.1", command, "wait 0.1");
	}

	[Fact]
	public void TheButtonsLoadTheirLevelsAndOpenTheirSites()
	{
		AtCredits(true);
		Assert.True(Game.Get<GUITexture>("Continue").enabled);
		Game.Do("click Story", "click Quatezo", "click Website");
		Assert.Contains("PlayOneShot confirm", Game.Log);
		Assert.Contains("OpenURL http://story.example/", Game.Log);
		Assert.Contains("OpenURL http://second.example/", Game.Log);
		Assert.Contains("OpenURL http://example.com/", Game.Log);
		// A click at screen point (20, 20) hits no button and plays the miss sound.
		Game.Do("click 20 20");
		Assert.Contains("PlayOneShot miss", Game.Log);
		Game.Do("click Continue");
		Assert.Equal("New MainPuzzle", Game.Scene);
		Assert.Equal("mediterranean", Game.Ltb.music.name);
		Again("click Back");
		Assert.Equal("Title", Game.Scene);
		Again("click NewGame");
		Assert.Equal("Chests", Game.Scene);
		Assert.False(SaveState.hasSaveState);
		Again("click Quit");
		Assert.True(Player.ended);
	}

	[Fact]
	public void ContinueIsHiddenAndInertWithoutASave()
	{
		AtCredits(false);
		Assert.False(Game.Get<GUITexture>("Continue").enabled);
		Game.Do("click Continue", "wait 0.1");
		Assert.Equal("Credits", Game.Scene);
		Assert.Contains("PlayOneShot miss", Game.Log);
	}

	[Fact]
	public void CheatFlipsItsPrefAndLabelsAndReloads()
	{
		AtCredits(false);
		Assert.Equal("Cheat", Text("CheatText"));
		Game.Do("click Cheat", "wait 0.1");
		Assert.Equal(1, PlayerPrefs.GetInt("isCheating"));
		Assert.Contains("GUIText CheatText: Uncheat", Game.Log);
		Assert.Contains("Loaded level Credits", Game.Log);
		Assert.Equal("Cheating On. All puzzles unlocked.", Text("CheatStatus"));
		Game.Do("click Cheat", "wait 0.1");
		Assert.Equal(0, PlayerPrefs.GetInt("isCheating"));
		Assert.Equal("Cheat", Text("CheatText"));
	}

	/// <summary>
	/// Steps frames for at most 10 seconds of real time while the text still shows the waiting
	/// message. It returns either way, and the caller's assert reports a timeout.
	/// </summary>
	static void WaitForTheWeb()
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (Text("CodeText") == "waiting on web" && clock.ElapsedMilliseconds < 10000)
		{
			Player.Frame();
			System.Threading.Thread.Sleep(5);
		}
	}

	[Fact]
	public void TheCodeIsFetchedWithAllThirtyCompletedOrCheating()
	{
		AtCredits(false);
		// Fresh prefs have no completed puzzles.
		Assert.Equal("0 of 30 puzzles completed.", Text("CodeText"));
		PlayerPrefs.SetInt("isCheating", 1);
		Game.Do("click GetCode");
		Assert.Equal("waiting on web", Text("CodeText"));
		WaitForTheWeb();
		// With cheating on, the code is the number read from the served page.
		Assert.Equal("12,345.67", Text("CodeText"));
		Assert.Equal("Your code is:", Text("CodeTitle"));
		PlayerPrefs.SetInt("isCheating", 0);
		PlayerPrefs.SetString("AsiF1", "completed");
		PlayerPrefs.SetString("MedM5", "completed");
		Game.Do("click GetCode");
		// Two completed keys give 2 of 30.
		Assert.Equal("2 of 30 puzzles completed.", Text("CodeText"));
		Assert.Equal("All puzzles not complete.", Text("CodeTitle"));
		// 3 themes x 2 letters x 5 = 30 completed keys. Reloading Credits then fetches the code
		// with no click.
		foreach (string theme in new[] { "Asi", "Car", "Med" })
			for (int n = 1; n <= 5; n++) { PlayerPrefs.SetString(theme + "F" + n, "completed"); PlayerPrefs.SetString(theme + "M" + n, "completed"); }
		Application.LoadLevel("Credits");
		Game.Do("wait 0.1");
		WaitForTheWeb();
		Assert.Equal("12,345.67", Text("CodeText"));
		string page = Game.Page;
		// A page without the expected element gives "code not available".
		Game.Page = "<p>moved</p>";
		Game.Do("click GetCode");
		WaitForTheWeb();
		Game.Page = page;
		Assert.Equal("code not available", Text("CodeText"));
	}

	[Fact]
	public void ToggleSettingAndSetSettingPairWriteTheirPrefs()
	{
		AtCredits(false);
		Assert.Equal(" Turn Sound Off", Text("ToggleLabel"));
		Game.Do("click ToggleSound");
		Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
		Assert.Equal(" Turn Sound On", Text("ToggleLabel"));
		Assert.Equal("unmarked", Game.Get<GUITexture>("MusicOn").texture.name);
		Assert.Equal("marked", Game.Get<GUITexture>("MusicOff").texture.name);
		// MusicOn and MusicOff work as a pair, so choosing one swaps both marks.
		Game.Do("click MusicOn", "wait 0.1");
		Assert.Equal(1, PlayerPrefs.GetInt("Music"));
		Assert.Equal("marked", Game.Get<GUITexture>("MusicOn").texture.name);
		Assert.Equal("unmarked", Game.Get<GUITexture>("MusicOff").texture.name);
		Assert.True(Game.Ltb.musicOn && Game.Ltb.audio.isPlaying);
	}
}
