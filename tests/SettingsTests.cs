/*
 * Checks the settings screen and the window mode handling. Toggle state is read from prefs and
 * from each button's texture offset, which steps through a sheet sixteen columns wide. Sliders are
 * dragged in screen pixels and checked as volume, fill scale and knob position. Resolution steps
 * are applied and compared with the screen. WindowTests switch full screen from outside the game
 * and follow LoadToBlack's flags, including the frame after Apply, where a change made by settings
 * is not counted as a switch.
 */
using UnityEngine;
using Xunit;

public class SettingsTests
{
	static Vector2 Offset(string name) { return Game.Get<MeshRenderer>(name).material.mainTextureOffset; }
	static Transform T(string name) { return GameObject.Find(name).transform; }

	static void AtSettings()
	{
		Game.Boot();
		Game.Do("click SplashScreen", "click Settings");
	}

	[Fact]
	public void TogglesSlidersResolutionAndBack()
	{
		AtSettings();
		Game.Do("click MusicOn", "click SoundOff");
		Assert.Equal(1, PlayerPrefs.GetInt("Music"));
		Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
		// Offsets are in sixteenths: Music on shows column 9 and Sound off shows column 11.
		Assert.Equal(new Vector2(9 / 16f, 0), Offset("MusicOn"));
		Assert.Equal(new Vector2(11 / 16f, 0), Offset("SoundOff"));
		Assert.True(Game.Ltb.musicOn && Game.Ltb.audio.isPlaying);
		Game.Do("click MusicOff");
		Assert.False(Game.Ltb.musicOn || Game.Ltb.audio.isPlaying);

		// the music track runs from x -4 to 4 (screen 112..368): x 2 is 0.75
		Game.Do("press MusicSlider", "drag 304 256", "release");
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("MusicVol"), 3);
		Assert.Equal(0.75f, Game.Ltb.audio.volume, 3);
		// The fill grows from the left end of the track: from -4 to 2 gives width 6 centred at -1,
		// with the knob at 2.
		Assert.Equal(6, T("MusicFill").localScale.x, 3);
		Assert.Equal(-1, T("MusicFill").position.x, 3);
		Assert.Equal(2, T("MusicKnob").position.x, 3);
		// On a track that spans 112 to 368 on screen, x 120 is 8 of 256 pixels, and 8 / 256 =
		// 0.03125.
		Game.Do("press SoundSlider", "drag 120 176", "release");
		Assert.Equal(0.03125f, PlayerPrefs.GetFloat("SoundVol"), 3);

		// One step up from the start gives a 450 by 600 window, stored as index 1.
		Game.Do("click ResUp", "click ApplyRes");
		Assert.Equal(600, Screen.height);
		Assert.Equal(450, Screen.width);
		Assert.False(Screen.fullScreen);
		Assert.Equal(1, PlayerPrefs.GetInt("Res"));
		Assert.Equal(0, PlayerPrefs.GetInt("useFullScreen"));
		Game.Do("click BackButton");
		Assert.Equal("Title", Game.Scene);
	}

	[Fact]
	public void ResolutionStepsStopAtZeroAndFullScreen()
	{
		AtSettings();
		Game.Do("click ResDn");
		// Stepping down from column 0 stays at 0.
		Assert.Equal(new Vector2(0, 0), Offset("Resolution"));
		// Ten steps overshoot, and the offset stops at column 14, which applies as 1024 by 768
		// full screen.
		for (int i = 0; i < 10; i++) Game.Do("click ResUp");
		Assert.Equal(new Vector2(14 / 16f, 0), Offset("Resolution"));
		Game.Do("click ApplyRes");
		Assert.True(Screen.fullScreen);
		Assert.Equal(1024, Screen.width);
		Assert.Equal(768, Screen.height);
		Assert.Equal(1, PlayerPrefs.GetInt("useFullScreen"));
		Game.Do("click ResDn");
		// One step down from full screen lands on column 7.
		Assert.Equal(new Vector2(7 / 16f, 0), Offset("Resolution"));
	}

	[Fact]
	public void VolumeStaysWithinTheTrack()
	{
		AtSettings();
		// Dragging past either end of the track clamps the volume at 1 or 0.
		Game.Do("press MusicSlider", "drag 368 256", "drag 460 256", "release");
		Assert.Equal(1f, PlayerPrefs.GetFloat("MusicVol"));
		Game.Do("press MusicSlider", "drag 112 256", "drag 20 256", "release");
		Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVol"));
	}
}

public class WindowTests
{
	[Fact]
	public void FlippingTheWindowModeFromOutsideSwitchesToDesktopOrSavedWindow()
	{
		Game.Boot();
		// The stored Res 3 gives the window size used when switching back, 540 by 720.
		PlayerPrefs.SetInt("Res", 3);
		Game.Do("wait 0.1", "fullscreen");
		Assert.True(Screen.fullScreen);
		Assert.Equal(1024, Screen.width);
		Assert.Equal(1, PlayerPrefs.GetInt("useFullScreen"));
		Game.Do("fullscreen");
		Assert.False(Screen.fullScreen);
		Assert.Equal(540, Screen.width);
		Assert.Equal(720, Screen.height);
		Assert.Equal(0, PlayerPrefs.GetInt("useFullScreen"));
	}

	[Fact]
	public void TheFrameAfterApplyResIsNotTakenForASwitch()
	{
		Game.Boot();
		Game.Do("click SplashScreen", "fullscreen", "click Settings");
		Assert.True(Game.Ltb.isFullscreen);
		// Press rather than click, so the frames after Apply can be stepped one at a time.
		Game.Do("click ResDn", "press ApplyRes");
		Assert.False(Screen.fullScreen);
		Assert.True(Game.Ltb.setBySettings);
		// The first frame only clears setBySettings and leaves isFullscreen as it was; the next
		// frame picks up the windowed screen.
		Player.Frame();
		Assert.True(Game.Ltb.isFullscreen);
		Assert.False(Game.Ltb.setBySettings);
		Player.Frame();
		Assert.False(Game.Ltb.isFullscreen);
	}
}
