/*
 * Checks the title screen, the chest screen and the sound behaviour. AtTitle boots, records a
 * chosen theme and puzzle with or without a save, and passes the splash, so the title texture
 * shows whether Continue is offered. ChestsTests start from Play and cover the theme chests, the
 * sliding menu and Back. SoundTests check that the music follows the Music pref and that one-shots
 * play only while Sound is on, at the SoundVol level.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
	static void AtTitle(bool save)
	{
		Game.Boot();
		Game.Chosen("Caribbean", "CarF1", save);
		// A stored position for piece 0 goes with the save.
		if (save) PlayerPrefs.SetString("Pos_0", "(1.0, 2.0, 3.0)");
		Game.Do("click SplashScreen");
	}

	static Texture TitleTexture { get { return Game.Get<MeshRenderer>("TitleScreen").material.mainTexture; } }

	[Fact]
	public void TitleButtons()
	{
		AtTitle(true);
		Assert.Equal("withContinue", TitleTexture.name);
		Game.Do("click Story", "click Quatezo");
		Assert.Contains("OpenURL http://story.example/", Game.Log);
		Assert.Contains("OpenURL http://second.example/", Game.Log);
		// A click at 5,5 hits no button, which sounds a miss.
		Game.Do("click 5 5");
		Assert.Contains("PlayOneShot miss", Game.Log);
		Game.Do("click Continue");
		Assert.Equal("New MainPuzzle", Game.Scene);
		Assert.Equal("caribbean", Game.Ltb.music.name);
		// Each pass reloads Title first because the previous click left it.
		foreach (string scene in new[] { "Settings", "Credits", "Chests" })
		{
			Application.LoadLevel("Title");
			Game.Do("wait 0.1", "click " + (scene == "Chests" ? "Play" : scene));
			Assert.Equal(scene, Game.Scene);
			Assert.Contains("PlayOneShot confirm", Game.Log);
		}
		// By this point, after the earlier Continue, neither the static save flag nor the HasSave
		// pref remains.
		Assert.False(SaveState.hasSaveState);
		Assert.False(PlayerPrefs.HasKey("HasSave"));
	}

	[Fact]
	public void ContinueWithoutASaveOnlySoundsAMiss()
	{
		AtTitle(false);
		Assert.Equal("withOutContinue", TitleTexture.name);
		Game.Do("click Continue", "wait 0.1");
		Assert.Equal("Title", Game.Scene);
		Assert.Contains("PlayOneShot miss", Game.Log);
		// Without a save the puzzle never loads, so the title music keeps playing.
		Assert.Equal("title", Game.Ltb.music.name);
	}
}

public class ChestsTests
{
	/// <summary>
	/// In these tests the menu is open at 40 and closed at 80.
	/// </summary>
	static Transform Menu { get { return GameObject.Find("Menu").transform; } }

	static void AtChests()
	{
		Game.Boot();
		Game.SoundOn();
		Game.Do("click SplashScreen", "click Play");
	}

	[Fact]
	public void AThemePicksItsMusicAndSelection()
	{
		AtChests();
		Game.Do("click Mediterranean");
		Assert.Contains("PlayOneShot chest", Game.Log);
		Assert.Equal("mediterranean", Game.Ltb.music.name);
		Assert.Equal("Mediterranean", PlayerPrefs.GetString("Selector"));
		Assert.Equal("Selection", Game.Scene);
	}

	[Fact]
	public void MenuOpensAndClosesByButtonsAndEscape()
	{
		AtChests();
		// Quit on the chest screen does not leave it.
		Game.Do("click Quit");
		Assert.Equal("Chests", Game.Scene);
		Game.Do("click MenuOpen");
		Assert.Equal(40, Menu.position.y);
		Game.Do("click MenuClose");
		Assert.Equal(80, Menu.position.y);
		Assert.Contains("PlayOneShot close", Game.Log);
		Game.Do("key Escape");
		Assert.Equal(40, Menu.position.y);
		Game.Do("key Escape");
		Assert.Equal(80, Menu.position.y);
		// The first Escape reopens the menu so that Story and a missed click can be checked.
		Game.Do("key Escape", "click Story", "click 5 5");
		Assert.Contains("OpenURL ", Game.Log);
		Assert.Contains("PlayOneShot miss", Game.Log);
		Game.Do("click Settings");
		Assert.Equal("Settings", Game.Scene);
	}

	[Fact]
	public void BackGoesToTitle()
	{
		AtChests();
		Game.Do("click Back");
		Assert.Equal("Title", Game.Scene);
	}
}

public class SoundTests
{
	[Fact]
	public void MusicLoopsWhileOnAndSoundsPlayOnlyWhileOnAtTheirVolume()
	{
		Game.Boot();
		PlayerPrefs.SetInt("Music", 1);
		PlayerPrefs.SetFloat("SoundVol", 0.25f);
		Game.Do("wait 0.1");
		AudioSource music = Game.Ltb.audio;
		Assert.True(music.isPlaying && music.loop);
		Assert.Equal("title", music.clip.name);
		Assert.Contains("Play title loop", Game.Log);
		// Sound is still unset, so the one-shot is skipped and nothing is logged.
		Game.Ltb.PlayOneShot(Game.Ltb.oneShots[2]);
		Assert.DoesNotContain("PlayOneShot", Game.Log);
		PlayerPrefs.SetInt("Sound", 1);
		Game.Ltb.PlayOneShot(Game.Ltb.oneShots[2]);
		// The third one-shot is the zoom clip, played at the SoundVol of 0.25 set above.
		Assert.Contains("PlayOneShot zoom volume 0.25", Game.Log);
		PlayerPrefs.SetInt("Music", 0);
		// Restart reads Music as 0 and stops the looping track.
		Game.Ltb.Restart();
		Game.Do("wait 0.1");
		Assert.False(music.isPlaying);
	}
}
