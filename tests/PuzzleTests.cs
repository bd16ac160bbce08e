/*
 * Plays whole puzzles through the Game helpers. It builds the board from images.bin, loose PNG
 * files or a streaming archive, scrolls and coasts the tray, drops pieces on or off their slots,
 * and completes puzzles to check the unlock chain. Positions are turned into screen points so that
 * typed press, drag and release commands can move pieces and the tray.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildTests
{
	/// <summary>
	/// A 3x3 MedM4 puzzle. A non-null dir becomes the working directory, so the images are read
	/// from there.
	/// </summary>
	static void Load(string dir)
	{
		Game.Boot();
		PlayerPrefs.SetInt("SetPuzzleSizeX", 3);
		PlayerPrefs.SetInt("SetPuzzleSizeY", 3);
		PlayerPrefs.SetString("CurrentImage", "MedM4");
		if (dir != null) Directory.SetCurrentDirectory(dir);
		Application.LoadLevel("New MainPuzzle");
		Game.Do("wait 0.1");
	}

	static Texture PieceTexture(int n) { return Game.Pieces[n].GetComponent<MeshRenderer>().material.mainTexture; }

	[Fact]
	public void SlotsPiecesAndFullImageAreBuiltAndPlayStartsAQuarterSecondLater()
	{
		Load(null);
		Assert.Contains("using FileStream", Game.Log);
		// All nine slots, BoardPiece000 to BoardPiece008, hang under Board.
		Assert.Equal(Enumerable.Range(0, 9).Select(i => "Board"), Enumerable.Range(0, 9).Select(i => GameObject.Find("BoardPiece" + i.ToString("000")).transform.parent.name));
		Assert.Equal(9, Game.Pieces.Length);
		Assert.Equal(9, SliderSelector.instance.usedKeys.Count);
		// The full image is 480x640, so each of three columns is 480 / 3 = 160 pixels wide.
		Assert.Equal(160, PieceTexture(8).width);
		Texture full = Game.Get<PuzzleProgress>("PuzzleController").fullImageEnd.GetComponent<MeshRenderer>().material.mainTexture;
		Assert.Equal(480, full.width);
		Assert.Equal(640, full.height);
		// Play is still off 0.1 s after loading and on by 0.3 s.
		Assert.False(Piece.gameOn);
		Game.Do("wait 0.2");
		Assert.True(Piece.gameOn);
		Assert.Null(GameObject.Find("PuzzleCreator"));
	}

	[Fact]
	public void PiecesWaitForTheTrayToBeReady()
	{
		Game.Boot();
		PlayerPrefs.SetInt("SetPuzzleSizeX", 2);
		PlayerPrefs.SetInt("SetPuzzleSizeY", 2);
		PlayerPrefs.SetString("CurrentImage", "AsiF1");
		Application.LoadLevel("New MainPuzzle");
		Player.Frame();
		SliderSelector tray = SliderSelector.instance;
		// With no tray instance, no pieces may appear. The 5 s task limit shows that the waiting
		// does not block frames.
		SliderSelector.instance = null;
		Assert.True(System.Threading.Tasks.Task.Run(() => Game.Do("wait 0.2")).Wait(5000));
		Assert.Empty(Game.Pieces);
		SliderSelector.instance = tray;
		Game.Do("wait 0.2");
		Assert.Equal(4, Game.Pieces.Length);
	}

	[Fact]
	public void LooseFilesAndAStreamingAssetsArchiveAlsoWork()
	{
		string loose = Game.TempDir(), streaming = Game.TempDir();
		File.Copy(Path.Combine(Game.Root, "images.bin"), Path.Combine(loose, "images.bin"));
		Directory.CreateDirectory(Path.Combine(streaming, "Data", "StreamingAssets"));
		File.Copy(Path.Combine(Game.Root, "images.bin"), Path.Combine(streaming, "Data", "StreamingAssets", "MedM4.bin"));
		Game.Png(Path.Combine(loose, "images/3x3/MedM4/full.png"), 480, 640, (x, y) => 1);
		// Loose files named [row,col] are used before images.bin, so piece 0 is 8 pixels wide.
		for (int i = 0; i < 9; i++) Game.Png(Path.Combine(loose, "images/3x3/MedM4/[" + i / 3 + "," + i % 3 + "].png"), 8, 8, (x, y) => 1);
		Load(loose);
		Assert.Equal(8, PieceTexture(0).width);
		Load(streaming);
		// The archive in StreamingAssets is read in one call and gives the same 160-pixel pieces.
		Assert.Contains("using ReadAllBytes", Game.Log);
		Assert.Equal(160, PieceTexture(0).width);
	}
}

public class TrayTests
{
	static Transform Tray { get { return SliderSelector.instance.pieceParent.transform; } }
	static float[] KeyX { get { return SliderSelector.instance.usedKeys.Select(t => t.position.x).ToArray(); } }

	/// <summary>
	/// The invariant culture keeps the decimal point that the typed commands expect.
	/// </summary>
	static string At(float x, float z)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, 0, z));
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}", p.x, p.y);
	}

	[Fact]
	public void TheWheelScrollsTheTrayAndItCoastsToAStop()
	{
		Game.Puzzle(2);
		float before = Tray.position.x;
		// A wheel step moves the tray left by more than 0.2, and it has stopped coasting within
		// 0.5 s.
		Game.Do("wheel 0.1", "wait 0.5");
		Assert.True(Tray.position.x < before - 0.2f);
		Assert.False(SliderSelector.instance.sliding);
	}

	/// <summary>A press on the tray between its first two pieces.</summary>
	static string PressTray() { return "press " + At((KeyX[0] + KeyX[1]) / 2, -28); }

	[Fact]
	public void ADragSlidesTheTrayWhichCoastsAndStaysAroundTheCentre()
	{
		Game.Puzzle(3);
		float before = Tray.position.x, x = (KeyX[0] + KeyX[1]) / 2;
		Game.Do(PressTray(), "drag " + At(x - 20, -28));
		// A 20-unit drag moves the tray by exactly 20.
		Assert.Equal(before - 20, Tray.position.x, 1);
		Game.Do("release " + At(x - 25, -28));
		Assert.True(SliderSelector.instance.sliding);
		Game.Do("wait 1");
		Assert.False(SliderSelector.instance.sliding);
		// After 5 more units before the release, coasting carries the tray past 25.2.
		Assert.True(Tray.position.x < before - 25.2f);
		Game.Do(PressTray(), "drag " + At(-400, -28), "release", "wait 1");
		// After an extreme drag either way, the first key ends at or left of 0 and the last at or
		// right of it.
		Assert.True(KeyX.First() <= 0.01f && KeyX.Last() >= 0);
		Game.Do(PressTray(), "drag " + At(300, -28), "release", "wait 1");
		Assert.True(KeyX.First() <= 0.01f && KeyX.Last() >= 0);
	}

	[Fact]
	public void PiecesEaseIntoTheirTrayPlaces()
	{
		Game.Puzzle(3);
		Game.Place(SliderSelector.instance.usedKeys.ElementAt(4).GetComponent<Piece>().pieceNum);
		float[] x = KeyX;
		Assert.Equal(8, x.Length);
		// Placing the fifth tray piece leaves one gap wider than 1.2 key spacings. After 2 s,
		// every gap is one spacing.
		Assert.Contains(x.Zip(x.Skip(1), (a, b) => b - a), d => d > SliderSelector.sliderKeyDist * 1.2f);
		Game.Do("wait 2");
		x = KeyX;
		Assert.All(x.Zip(x.Skip(1), (a, b) => b - a), d => Assert.Equal(SliderSelector.sliderKeyDist, d, 1));
	}
}

public class PlaceTests
{
	static PuzzleProgress Progress { get { return Game.Get<PuzzleProgress>("PuzzleController"); } }

	[Fact]
	public void APieceDroppedOnItsSlotLocksAndMovesUnderItLater()
	{
		Game.Puzzle(2);
		GameObject piece = Game.Pieces[1];
		Game.Place(1);
		Assert.Contains("PlayOneShot lock", Game.Log);
		Assert.DoesNotContain("PlayOneShot miss", Game.Log);
		// A locked piece sits at (12, -45.5, 24), which is stored as the string Pos_1.
		Assert.Equal(new Vector3(12, -45.5f, 24), piece.transform.position);
		Assert.Null(piece.GetComponent<Collider>());
		Assert.Equal(new[] { false, true, false, false }, Progress.boardPieces);
		Assert.Equal("AsiF1", PlayerPrefs.GetString("HasSave"));
		Assert.Equal("(12, -45.5, 24)", PlayerPrefs.GetString("Pos_1"));
		ParticleEmitter burst = GameObject.Find("BoardPieceLightParticle(Clone)").GetComponent<ParticleEmitter>();
		Assert.Equal(1, burst.emissions);
		Assert.Equal(SliderSelector.sliderKeyDist, burst.maxSize);
		// The piece still has its Piece component at 4.4 s. By 4.6 s it is under its slot and the
		// component is gone.
		Game.Do("wait 4.4");
		Assert.NotNull(piece.GetComponent<Piece>());
		Game.Do("wait 0.2");
		Assert.Equal("BoardPiece001", piece.transform.parent.name);
		Assert.Null(piece.GetComponent<Piece>());
	}

	[Fact]
	public void APieceDroppedElsewhereStaysFreeAndRejoinsTheTrayWhenDroppedThere()
	{
		Game.Puzzle(2);
		GameObject piece = Game.Pieces[0];
		Game.Place(1);
		Vector3 from = piece.transform.position;
		Game.DragPiece(0, GameObject.Find("BoardPiece003").transform.position);
		Vector3 dropped = piece.transform.position;
		Game.Do("wait 0.5");
		Vector3 slid = piece.transform.position - dropped, dragged = dropped - from;
		// A positive x/z dot product shows the dropped piece keeps sliding in the direction it was
		// dragged.
		Assert.True(slid.x * dragged.x + slid.z * dragged.z > 0);
		Assert.Equal("Piece", piece.tag);
		Assert.True(piece.GetComponent<Piece>().free);
		Assert.DoesNotContain(piece.transform, SliderSelector.instance.usedKeys);
		Assert.Equal(new[] { false, true, false, false }, Progress.boardPieces);
		// z = -28 is the tray row.
		Game.DragPiece(0, new Vector3(5, 0, -28));
		Assert.Equal("PieceInSlider", piece.tag);
		Assert.Contains(piece.transform, SliderSelector.instance.usedKeys);
	}

	[Fact]
	public void ThePieceLocksWithinAThirdOfTheKeySpacing()
	{
		Game.Puzzle(2);
		Vector3 slot = GameObject.Find("BoardPiece002").transform.position;
		// An offset of 0.34 key spacings leaves the piece free and 0.31 locks it, so the threshold
		// lies between them.
		Game.DragPiece(2, slot + new Vector3(SliderSelector.sliderKeyDist * 0.34f, 0, 0));
		Assert.True(Game.Pieces[2].GetComponent<Piece>().free);
		Game.DragPiece(2, slot + new Vector3(0, 0, SliderSelector.sliderKeyDist * 0.31f));
		Assert.False(Game.Pieces[2].GetComponent<Piece>().free);
		Assert.True(Progress.boardPieces[2]);
	}
}

public class CompleteTests
{
	static void Complete(string level, string completedBefore = null)
	{
		Game.Puzzle(2, level);
		if (completedBefore != null) PlayerPrefs.SetString(completedBefore, "completed");
		// Locks are reported directly, without dragging, before waiting 2.2 s.
		for (int i = 0; i < 4; i++) Game.Get<PuzzleProgress>("PuzzleController").NewPieceLockedIn(i);
		Game.Do("wait 2.2");
	}

	[Fact]
	public void TheLastLockCompletesThePuzzleAndUnlocksTheNext()
	{
		Game.Puzzle(2);
		for (int i = 0; i < 4; i++) Game.Place(i);
		Assert.Contains("PlayOneShot complete", Game.Log);
		Assert.True(GameObject.Find("FullPuzzleImageEnd Cube").activeSelf);
		Assert.True(GameObject.Find("Finished").GetComponent<Collider>().enabled);
		Game.Do("wait 2");
		// AsiF1 is still available at 2 s and completed by 2.2 s, which also opens AsiM1. The save
		// is removed 1 s later.
		Assert.Equal("available", PlayerPrefs.GetString("AsiF1"));
		Game.Do("wait 0.2");
		Assert.Equal("completed", PlayerPrefs.GetString("AsiF1"));
		Assert.Equal("available", PlayerPrefs.GetString("AsiM1"));
		Assert.True(SaveState.hasSaveState);
		Game.Do("wait 1");
		Assert.False(SaveState.hasSaveState);
		Game.Do("click Finished");
		Assert.Equal("Selection", Game.Scene);
	}

	[Fact]
	public void UnlockChainOpensOnlyClosedPuzzlesAndEndsAfterM5()
	{
		// Completing M2 opens F3 of the same theme.
		Complete("CarM2");
		Assert.Equal("available", PlayerPrefs.GetString("CarF3"));
		// An M puzzle that is already completed stays completed.
		Complete("MedF4", "MedM4");
		Assert.Equal("completed", PlayerPrefs.GetString("MedM4"));
		Complete("AsiM5");
		Assert.Equal("completed", PlayerPrefs.GetString("AsiM5"));
		// Completing M5 ends the chain, and no F6 key is created.
		Assert.False(PlayerPrefs.HasKey("AsiF6"));
		Assert.DoesNotContain("Exception", Game.Log);
	}
}
