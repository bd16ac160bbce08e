/*
 * Drives the puzzle scene with the Game helper's scripted clicks, keys and waits, then checks the
 * scene, prefs and component state. The save tests place a piece and end the host. Continue must
 * then bring the board back from prefs, while Restart must start without the save. The menu and
 * pause tests read positions and fade alphas after set waits, so each assertion depends on the
 * commands before it.
 */
using UnityEngine;
using Xunit;

public class SaveTests
{
	[Fact]
	public void ALockedPieceIsKeptAcrossARestartByContinue()
	{
		Game.Puzzle(2, "CarF1");
		// The theme is written directly into prefs, and after Continue the music track is expected
		// to carry its lowercase name.
		PlayerPrefs.SetString("Selector", "Caribbean");
		Game.Place(2);
		Host.End();
		// The boot after Host.End passes true, so Continue has only what the previous run stored
		// to go on.
		Game.Boot(true);
		Game.Do("click SplashScreen", "click Continue", "wait 1");
		Assert.Equal("New MainPuzzle", Game.Scene);
		Assert.Equal("caribbean", Game.Ltb.music.name);
		GameObject piece = Game.Pieces[2];
		// A restored locked piece sits one unit above its board slot and has no collider, so it
		// can't be taken again.
		Assert.Equal(GameObject.Find("BoardPiece002").transform.position + Vector3.up, piece.transform.position);
		Assert.Null(piece.GetComponent<Collider>());
		// Only index 2 of the four board slots is filled.
		Assert.Equal(new[] { false, false, true, false }, Game.Get<PuzzleProgress>("PuzzleController").boardPieces);
		// Three used keys remain here, while Restart below leaves four.
		Assert.Equal(3, SliderSelector.instance.usedKeys.Count);
		// Restoring a locked piece must not replay the lock sound.
		Assert.DoesNotContain("PlayOneShot lock", Game.Log);
	}

	[Fact]
	public void RestartStartsWithoutTheSave()
	{
		Game.Puzzle(2);
		Game.Place(0);
		Game.Do("click MenuOpen", "click Restart", "wait 1");
		Assert.Equal("New MainPuzzle", Game.Scene);
		Assert.False(SaveState.hasSaveState);
		// An empty string means the stored position of piece 0 is gone.
		Assert.Equal("", PlayerPrefs.GetString("Pos_0"));
		Assert.Equal(4, SliderSelector.instance.usedKeys.Count);
	}
}

public class PuzzleMenuTests
{
	/// <summary>
	/// In these tests the menu is open at 90 and closed at 200.
	/// </summary>
	static float MenuY { get { return GameObject.Find("MenuScreen").transform.position.y; } }

	[Fact]
	public void TheMenuOpensClosesAndLeavesForTitle()
	{
		Game.Puzzle(2);
		PlayerPrefs.SetString("StoryURL", "http://story.example/");
		Game.Do("click MenuOpen");
		Assert.Equal(90, MenuY);
		Game.Do("click Continue");
		Assert.Equal(200, MenuY);
		// Escape toggles the menu, so it reopens after Continue closed it.
		Game.Do("key Escape");
		Assert.Equal(90, MenuY);
		Game.Do("click Story");
		Assert.Contains("OpenURL http://story.example/", Game.Log);
		Game.Do("key Escape");
		Assert.Equal(200, MenuY);
		// Escape closes the menu after Story, then reopens it for MainMenu.
		Game.Do("key Escape", "click MainMenu");
		Assert.Equal("Title", Game.Scene);
	}

	[Fact]
	public void QuitFromTheMenuEndsTheApplication()
	{
		Game.Puzzle(2);
		Game.Do("click MenuOpen", "click Quit", "wait 0.1");
		Assert.True(Player.ended);
	}

	[Fact]
	public void NoPieceCanBeTakenWhileThePreviewShows()
	{
		Game.Puzzle(2);
		Material preview = Game.Get<MeshRenderer>("Preview").material;
		Assert.Equal(0, preview.color.a);
		Game.Do("click ZoomOn");
		Assert.Equal(1, preview.color.a);
		Assert.True(Game.Get<MeshRenderer>("PreviewBorder").enabled);
		// While the preview shows, the placement is ignored and the piece keeps its slider tag.
		Game.Place(0);
		Assert.Equal("PieceInSlider", Game.Pieces[0].tag);
		Game.Do("click ZoomOff");
		Assert.Equal(0, preview.color.a);
		Assert.False(Game.Get<MeshRenderer>("PreviewBorder").enabled);
		// With the preview off, the same placement takes effect and the piece is no longer free.
		Game.Place(0);
		Assert.False(Game.Pieces[0].GetComponent<Piece>().free);
	}
}

public class PauseTests
{
	[Fact]
	public void PauseShowsTheMenuAndResumeGivesControlBack()
	{
		Game.Puzzle(2);
		Game.Do("click Pause");
		Assert.NotNull(GameObject.Find("PauseMenu"));
		Game.Do("wait 1.5");
		// The third argument is the number of decimal places compared.
		Assert.Equal(0.5f, Game.Get<GUITexture>("Resume").color.a, 2);
		Assert.Equal(1, Game.Get<GUIText>("PausedText").material.color.a, 2);
		Game.Do("click Resume", "wait 1.5");
		Assert.Equal(0, Game.Get<GUITexture>("Resume").color.a, 2);
		// Clearing the shroud checks that a quick pause, resume and pause still fades the menu in
		// without it.
		Game.Get<ControlsRegisterPaused>("PauseButton").shroud = null;
		Game.Do("click Pause", "click Resume", "click Pause", "wait 1.5");
		Assert.Equal(0.5f, Game.Get<GUITexture>("Resume").color.a, 2);
		Game.Do("click PauseSelection");
		Assert.Equal("Selection", Game.Scene);
	}
}
