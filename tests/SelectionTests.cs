/*
 * Covers the puzzle selection and size scenes. AtSelection boots the game, writes a theme and
 * three puzzle states into prefs, passes the splash and loads Selection directly. Each test
 * therefore starts with CarF2 and CarM2 completed and CarF5 available. The tests check which theme
 * panel exists, which buttons are enabled and which carry badges. Choosing a puzzle must store it
 * and open Size, and choosing a size there stores both dimensions and opens the puzzle.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SelectionTests
{
	static void AtSelection(string theme)
	{
		Game.Boot();
		PlayerPrefs.SetString("Selector", theme);
		PlayerPrefs.SetString("CarF2", "completed");
		PlayerPrefs.SetString("CarM2", "completed");
		PlayerPrefs.SetString("CarF5", "available");
		Game.Do("click SplashScreen");
		// Loading Selection directly skips the title and chest screens, and the short wait lets
		// the scene start.
		Application.LoadLevel("Selection");
		Game.Do("wait 0.1");
	}

	static UIButton Control(string name) { return Game.Get<UIButton>(name); }

	[Fact]
	public void ThePanelOfTheThemeShowsAndEnabledPuzzlesAreChosen()
	{
		AtSelection("Caribbean");
		Assert.Null(GameObject.Find("Panel A"));
		Assert.NotNull(GameObject.Find("Panel B"));
		Assert.Null(GameObject.Find("Panel C"));
		// CarF1 is enabled even though no pref is set for it.
		Assert.True(Control("CarF1").controlIsEnabled && Control("CarF2").controlIsEnabled);
		Assert.True(Control("CarM2").controlIsEnabled && Control("CarF5").controlIsEnabled);
		Assert.False(Control("CarM1").controlIsEnabled || Control("CarF3").controlIsEnabled || Control("CarM5").controlIsEnabled);
		// The size prefs are set before the click because the texture names checked next include
		// the 2x2 folder.
		PlayerPrefs.SetInt("SetPuzzleSizeX", 2);
		PlayerPrefs.SetInt("SetPuzzleSizeY", 2);
		ButtonSelectPuzzle select = Game.Get<ButtonSelectPuzzle>("CarF2");
		Game.Do("click CarF2");
		Assert.Equal(480, select.matF.mainTexture.width);
		Assert.Equal("/2x2/CarF2/full", select.matE.mainTexture.name);
		Assert.Equal("CarF2", PlayerPrefs.GetString("CurrentImage"));
		Assert.Equal("CarF2", PlayerPrefs.GetString("Level"));
		Assert.Equal("Size", Game.Scene);
		Game.Do("wait 0.1", "click 2x2", "wait 0.5");
		// Assert.Same checks reference identity, so the preview must reuse the exact texture the
		// button loaded.
		Assert.Contains("/2x2/CarF2/full", Game.Log);
		Assert.Same(select.matE.mainTexture, Game.Get<MeshRenderer>("Preview").material.mainTexture);
	}

	[Fact]
	public void AClosedPuzzleDoesNotRespond()
	{
		AtSelection("Caribbean");
		Game.Do("click CarM1", "click CarF3", "click CarM5", "wait 0.1");
		Assert.Equal("Selection", Game.Scene);
		// A click on a closed puzzle writes nothing to CurrentImage.
		Assert.Equal("", PlayerPrefs.GetString("CurrentImage"));
	}

	[Fact]
	public void BadgesShowOnlyOnCompletedPuzzles()
	{
		AtSelection("Caribbean");
		Transform[] badges = GameObject.Find("Panel B").GetComponentsInChildren<PuzzleCompleteBadge>().Select(b => b.transform).ToArray();
		Assert.Equal(new[] { "CarF2", "CarM2" }, badges.Where(b => b.localScale != Vector3.zero).Select(b => b.parent.name).ToArray());
		// Ten badges exist in Panel B, and the eight not completed stay at zero scale.
		Assert.Equal(8, badges.Count(b => b.localScale == Vector3.zero));
	}

	[Fact]
	public void ActivateThisEnablesAClosedPuzzle()
	{
		AtSelection("Asian");
		// AsiM1 uses the second checker class and AsiF5 the first, and both ActivateThis calls
		// make the puzzle respond.
		GameObject.Find("AsiM1").GetComponent<PuzzleCheckEnabled2>().ActivateThis();
		GameObject.Find("AsiF5").GetComponent<PuzzleCheckEnabled>().ActivateThis();
		Assert.True(Control("AsiF5").controlIsEnabled);
		Game.Do("click AsiM1");
		Assert.Equal("AsiM1", PlayerPrefs.GetString("Level"));
	}

	[Fact]
	public void BackGoesToChests()
	{
		AtSelection("Mediterranean");
		Assert.NotNull(GameObject.Find("Panel C"));
		Game.Do("click Back");
		Assert.Equal("Chests", Game.Scene);
	}

	[Fact]
	public void AnUnknownThemeStillShowsOnePanel()
	{
		// A theme other than the three known ones gets the same panel as Mediterranean.
		AtSelection("Nordic");
		Assert.Null(GameObject.Find("Panel A"));
		Assert.NotNull(GameObject.Find("Panel C"));
	}
}

public class SizeTests
{
	[Fact]
	public void ASizeIsStoredAndThePuzzleLoads()
	{
		Game.Boot();
		PlayerPrefs.SetString("CurrentImage", "AsiF1");
		Application.LoadLevel("Size");
		// The 3x3 button stores 3 in both size prefs before the puzzle scene loads.
		Game.Do("wait 0.1", "click 3x3");
		Assert.Equal(3, PlayerPrefs.GetInt("SetPuzzleSizeX"));
		Assert.Equal(3, PlayerPrefs.GetInt("SetPuzzleSizeY"));
		Assert.Equal("New MainPuzzle", Game.Scene);
	}
}
