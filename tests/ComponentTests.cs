/*
 * Checks single game components, each built on a bare GameObject after Player.Reset so it starts
 * in an empty scene. The components cover edge masks, corner clearing, alpha cutting,
 * triangulation and piece meshes, the slot glow, tray shuffling and saving pieces to prefs.
 * Several tests call Player.Frame so a component's first-frame code runs before its methods are
 * called. The cut tests pass Vector4s shaped like CreateMasks output: each nonzero component names
 * a mask file, and a negative one makes that mask invert.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MaskTests
{
	[Fact]
	public void EachPieceGetsAMaskWithZeroBordersAndNegatedSharedEdges()
	{
		Player.Reset();
		CreateAllMasks create = new GameObject("Masks").AddComponent<CreateAllMasks>();
		// One frame runs first so the component's start-up code has finished before CreateMasks is
		// called.
		Player.Frame();
		const int X = 4, Y = 3;
		// The call repeats 30 times, so the checks must hold for every result and not for one
		// lucky call.
		for (int run = 0; run < 30; run++)
		{
			Vector4[] m = create.CreateMasks(X, Y);
			Assert.Equal(X * Y, m.Length);
			for (int i = 0; i < m.Length; i++)
			{
				// Index i runs row by row: with X = 4, i = 5 gives column 1, row 1.
				int x = i % X, y = i / X;
				// A side is zero exactly on a board border: z faces row 0, w faces column 0, y
				// faces the last column and x faces the last row.
				Assert.Equal(y == 0, m[i].z == 0);
				Assert.Equal(x == 0, m[i].w == 0);
				Assert.Equal(x == X - 1, m[i].y == 0);
				Assert.Equal(y == Y - 1, m[i].x == 0);
				// Every nonzero side value has a magnitude from 3 to 26 inclusive.
				Assert.All(new[] { m[i].x, m[i].y, m[i].z, m[i].w }.Where(v => v != 0), v => Assert.InRange(Mathf.Abs(v), 3, 26));
				// Neighbours share an edge with opposite signs: if the left piece has y = 7, this
				// piece must have w = -7. The piece below sits at i - X.
				if (x > 0) Assert.Equal(-m[i - 1].y, m[i].w);
				if (y > 0) Assert.Equal(-m[i - X].x, m[i].z);
			}
		}
	}
}

public class CutTests
{
	/// <summary>
	/// The texture is fully opaque white, so any pixel with alpha 0 was cleared by the code under
	/// test.
	/// </summary>
	static Texture2D Opaque(int w, int h)
	{
		Texture2D t = new Texture2D(w, h);
		t.SetPixels(Enumerable.Repeat(Color.white, w * h).ToArray());
		return t;
	}

	[Fact]
	public void UnusedCornersAreClearedByPieceType()
	{
		Player.Reset();
		ClearCorner clear = new GameObject("Cut").AddComponent<ClearCorner>();
		// For type 4 on an 8x8 texture, exactly 16 pixels are cleared: the four 2x2 corner blocks,
		// 4 x 4 = 16.
		Texture2D middle = clear.ClearSingleCorner(Opaque(8, 8), 4, new Vector2(4, 4), new Vector2(2, 2));
		Assert.Equal(16, middle.GetPixels().Count(c => c.a == 0));
		Assert.All(new[] { middle.GetPixels(0, 0, 2, 2), middle.GetPixels(6, 0, 2, 2), middle.GetPixels(0, 6, 2, 2), middle.GetPixels(6, 6, 2, 2) }.SelectMany(c => c), c => Assert.Equal(0, c.a));
		// Type 0 on a 6x6 texture clears only the 2x2 block starting at (4, 4), so the count is 4.
		Texture2D corner = clear.ClearSingleCorner(Opaque(6, 6), 0, new Vector2(4, 4), new Vector2(2, 2));
		Assert.Equal(4, corner.GetPixels().Count(c => c.a == 0));
		Assert.All(corner.GetPixels(4, 4, 2, 2), c => Assert.Equal(0, c.a));
	}

	[Fact]
	public void EdgeAlphaComesFromTheMasksInvertedForNegativeNumbers()
	{
		// Writes 4x4 masks named 5.png under Top and Left, with alpha 1 in columns 0 and 1 and 0.3
		// elsewhere.
		string dir = Game.TempDir();
		foreach (string side in new[] { "Top", "Left" })
			Game.Png(Path.Combine(dir, "Data", "Resources", "Masks", side, "5.png"), 4, 4, (x, y) => x < 2 ? 1 : 0.3f);
		Player.Reset();
		// SetMask reads mask files relative to the working directory, so it is pointed at the
		// temporary masks.
		Directory.SetCurrentDirectory(dir);
		AlphaMask mask = new GameObject("Cut").AddComponent<AlphaMask>();
		// Both side values name mask 5, and the -5 one is applied inverted. That is why pixel (5,
		// 0) reads 0.7, which is 1 - 0.3.
		Texture2D piece = mask.SetMask(Opaque(6, 6), 0, new Vector2(4, 4), new Vector2(2, 2), new Vector4(5, -5, 0, 0));
		// The directory is set back before asserting, so a failing assert cannot leave it changed
		// for later tests.
		Directory.SetCurrentDirectory(Game.Root);
		Assert.Equal(1, piece.GetPixels(0, 5, 1, 1)[0].a);
		Assert.Equal(0, piece.GetPixels(3, 5, 1, 1)[0].a);
		Assert.Equal(0, piece.GetPixels(2, 0, 1, 1)[0].a);
		Assert.Equal(0.7f, piece.GetPixels(5, 0, 1, 1)[0].a, 2);
		Assert.Equal(0, piece.GetPixels(3, 3, 1, 1)[0].a);
		Assert.Equal(1, piece.GetPixels(0, 0, 1, 1)[0].a);
	}

	[Fact]
	public void EveryPieceTypeIsCutWithTheShippedMasks()
	{
		Player.Reset();
		AlphaMask mask = new GameObject("Cut").AddComponent<AlphaMask>();
		for (int type = 0; type < 9; type++)
		{
			// Each of the nine types gets negative values on all four sides and must leave at
			// least one transparent pixel.
			Texture2D piece = mask.SetMask(Opaque(48, 48), type, new Vector2(32, 32), new Vector2(16, 16), new Vector4(-3, -12, -20, -26));
			Assert.Contains(piece.GetPixels(), c => c.a == 0);
		}
	}
}

public class MeshTests
{
	/// <summary>
	/// An L-shaped outline, listed counter-clockwise: a 2x2 square minus a 1x1 corner, so its area
	/// is 3.
	/// </summary>
	static readonly Vector2[] L = { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2) };

	/// <summary>
	/// Sums unsigned triangle areas, each half the absolute cross product. For (0,0), (2,0), (2,1):
	/// |2*1 - 0*2| / 2 = 1. Overlapping triangles would be counted twice, so a total equal to the
	/// outline's area shows they cover it once.
	/// </summary>
	static float Area(Vector2[] p, int[] t)
	{
		float sum = 0;
		for (int i = 0; i < t.Length; i += 3)
		{
			Vector2 a = p[t[i]], b = p[t[i + 1]], c = p[t[i + 2]];
			sum += Mathf.Abs((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2;
		}
		return sum;
	}

	[Fact]
	public void AnLShapedOutlineGivesFourTrianglesCoveringIt()
	{
		int[] t = new Triangulator(L).Triangulate();
		// Six outline points give 6 - 2 = 4 triangles, which is 12 indices.
		Assert.Equal(12, t.Length);
		Assert.Equal(3, Area(L, t), 4);
		// The reversed, clockwise outline must still be covered with the same area.
		Vector2[] clockwise = L.Reverse().ToArray();
		Assert.Equal(3, Area(clockwise, new Triangulator(clockwise).Triangulate()), 4);
	}

	[Fact]
	public void EachPieceMeshTakesTheOutlineAsUvAndItsTriangles()
	{
		Player.Reset();
		GameObject go = new GameObject("Mesher");
		Mesh made = go.AddComponent<CreatePuzzlePieces>().createPieceMesh(L);
		// CreatePuzzlePieces maps the outline onto the x/z plane: (0,0) becomes (0.5, 0, 0.5) and
		// (2,0) becomes (-9.5, 0, 0.5), which fits x' = 0.5 - 5x.
		Assert.Equal(new Vector3(0.5f, 0, 0.5f), made.vertices[0]);
		Assert.Equal(new Vector3(-9.5f, 0, 0.5f), made.vertices[1]);
		foreach (Mesh m in new[] { made, go.AddComponent<CutPiece>().createPieceMesh(L), go.AddComponent<puzzleMesher>().createPieceMesh(L) })
		{
			Assert.Equal(L, m.uv);
			Assert.Equal(3, Area(L, m.triangles), 4);
		}
		// CutPiece keeps the outline unchanged as vertices in the x/y plane, with z = 0.
		Assert.Equal(L.Select(p => new Vector3(p.x, p.y, 0)), go.GetComponent<CutPiece>().createPieceMesh(L).vertices);
	}

	[Fact]
	public void CutPieceTilesATallBoardFromFewerThanSevenTemplates()
	{
		Player.Reset();
		CutPiece cut = new GameObject("Cutter").AddComponent<CutPiece>();
		cut.numPiecesX = 2;
		cut.numPiecesY = 3;
		// A single two-node template has to serve every edge of a 2x3 board.
		cut.templates = new[] { new CutPiece.Template { node = new[] { new CutPiece.Node { position = new Vector2(0.3f, 0.2f) }, new CutPiece.Node { position = new Vector2(0.7f, 0.2f) } } } };
		cut.SendMessage("CreatePuzzle");
		Mesh[] pieces = Player.Named("Plane").Select(p => p.GetComponent<MeshFilter>().mesh).ToArray();
		Assert.Equal(6, pieces.Length);
		// The six pieces' UV outlines must add up to area 1, tiling the unit square with no gap
		// and no overlap.
		Assert.Equal(1, pieces.Sum(m => Area(m.uv, m.triangles)), 4);
	}

	/// <summary>The pieces that a puzzleMesher of that size makes on its first frame.</summary>
	static Quad[] Mesher(int rows, int columns)
	{
		Player.Reset();
		puzzleMesher mesher = new GameObject("Mesher").AddComponent<puzzleMesher>();
		mesher.rows = rows;
		mesher.columns = columns;
		// The edge template is a bump that rises 0.2 between 0.3 and 0.7 along the edge.
		mesher.edgeTemplate = new[] { new Vector2(0.3f, 0), new Vector2(0.5f, 0.2f), new Vector2(0.7f, 0) };
		Player.Frame();
		return Player.Named("Quad").Select(q => new Quad(q)).ToArray();
	}

	[Fact]
	public void PuzzleMesherMakesRowsTimesColumnsPieces()
	{
		Quad[] pieces = Mesher(2, 3);
		Assert.Equal(6, pieces.Length);
		Assert.All(pieces, q => Assert.Equal("Mesher", q.Go.transform.parent.name));
		// Each piece is triangulated with n - 2 triangles for its n vertices.
		Assert.All(pieces, q => Assert.Equal((q.Mesh.vertexCount - 2) * 3, q.Mesh.triangles.Length));
		// 6 * 4 + 2 * 7 * 3 = 66 vertices. Each piece has 4 corners, and a 2x3 grid has 4 vertical
		// and 3 horizontal inner edges. Each inner edge adds its 3 template points to both pieces
		// that share it.
		Assert.Equal(6 * 4 + 2 * 7 * 3, pieces.Sum(q => q.Mesh.vertexCount));
	}

	[Fact]
	public void PuzzleMesherTilesTallAndWideBoardsWithoutOverlap()
	{
		foreach (int[] size in new[] { new[] { 4, 2 }, new[] { 2, 4 } })
			Assert.Equal(1, Mesher(size[0], size[1]).Sum(q => Area(q.Mesh.vertices.Select(v => new Vector2(v.x, v.y)).ToArray(), q.Mesh.triangles)), 4);
	}

	class Quad
	{
		public GameObject Go;
		public Mesh Mesh;
		public Quad(GameObject go) { Go = go; Mesh = go.GetComponent<MeshFilter>().mesh; }
	}
}

public class GlowTests
{
	/// <summary>
	/// Sets up what LightUp needs: a camera tagged MainCamera, a LineRenderer beside the light, and
	/// a burst prefab carrying a ParticleEmitter.
	/// </summary>
	static BoardPieceLight Light()
	{
		Player.Reset();
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		GameObject go = new GameObject("BoardPieceLight");
		BoardPieceLight light = go.AddComponent<BoardPieceLight>();
		go.AddComponent<LineRenderer>();
		GameObject particle = Player.Prefab(new GameObject("Burst"));
		particle.AddComponent<ParticleEmitter>();
		light.BoardPieceLightParticlePrefab = particle.transform;
		light.glowtime = 1;
		Player.Frame();
		return light;
	}

	[Fact]
	public void TheBurstIsPlacedByPieceTypeAndSizedByTheKeySpacing()
	{
		BoardPieceLight light = Light();
		// Type 2 shifts the burst from (10, 0, 10) to (11.45, -0.9, 8.522). Type 9 only lowers y
		// to -0.9.
		light.LightUp(2, new Vector3(10, 0, 10));
		Assert.Equal(new Vector3(11.45f, -0.9f, 8.522f), Player.Named("Burst(Clone)")[0].transform.position);
		light.LightUp(9, new Vector3(10, 0, 10));
		Assert.Equal(new Vector3(10, -0.9f, 10), Player.Named("Burst(Clone)")[1].transform.position);
		GameObject piece = new GameObject("Piece");
		piece.transform.position = new Vector3(1, 2, 3);
		SliderSelector.sliderKeyDist = 7;
		// The Transform overload puts the burst at the piece's x and z, with y, both sizes equal
		// to sliderKeyDist (7) and a single emission.
		light.LightUp(piece.transform);
		ParticleEmitter burst = Player.Named("Burst(Clone)")[2].GetComponent<ParticleEmitter>();
		Assert.Equal(new Vector3(1, 7, 3), burst.transform.position);
		Assert.Equal(7, burst.minSize);
		Assert.Equal(7, burst.maxSize);
		Assert.Equal(1, burst.emissions);
	}

	[Fact]
	public void TheOutlineGlowPeaksAtHalfTimeAndClearsAtTheEnd()
	{
		BoardPieceLight light = Light();
		LineRenderer line = light.GetComponent<LineRenderer>();
		Mesh square = new Mesh { vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 0, 1), new Vector3(0, 0, 1) } };
		light.LightUp(square, light.transform);
		// The square's outline becomes 10 line points, inset by 0.1 from the corners. Point 9
		// repeats point 1.
		Assert.Equal(10, line.positions.Length);
		Assert.Equal(new Vector3(0.9f, 0, 0), line.positions[1]);
		Assert.Equal(new Vector3(0, 0, 0.1f), line.positions[7]);
		Assert.Equal(new Vector3(0.9f, 0, 0), line.positions[9]);
		// With glowtime 1, start alpha peaks at 1 after 25 frames, end alpha falls to about 0.5
		// after 37, and the line is empty after 51.
		for (int i = 0; i < 25; i++) Player.Frame();
		Assert.Equal(1, line.startColor.a, 2);
		for (int i = 0; i < 12; i++) Player.Frame();
		Assert.Equal(0.5f, line.endColor.a, 1);
		for (int i = 0; i < 14; i++) Player.Frame();
		Assert.Empty(line.positions);
	}
}

public class TrayOrderTests
{
	[Fact]
	public void TheTrayOrderIsAPermutation()
	{
		Player.Reset();
		RandomizeSlider order = new GameObject("Order").AddComponent<RandomizeSlider>();
		// Sorting the output must give 0 to n - 1, so each index appears exactly once: 9 for 3x3
		// and 20 for 5x4.
		Assert.Equal(Enumerable.Range(0, 9), order.RandomizeSliderPieces(3, 3).OrderBy(i => i));
		Assert.Equal(Enumerable.Range(0, 20), order.RandomizeSliderPieces(5, 4).OrderBy(i => i));
	}
}

public class SaveCallTests
{
	[Fact]
	public void PositionsAndParentsAreKeptAsPrefsAndReadBack()
	{
		Game.Boot();
		PlayerPrefs.SetString("CurrentImage", "AsiF2");
		PlayerPrefs.SetInt("SetPuzzleSizeX", 2);
		PlayerPrefs.SetInt("SetPuzzleSizeY", 2);
		GameObject parent = new GameObject("PieceParent");
		Piece piece = new GameObject("Piece").AddComponent<Piece>();
		piece.pieceNum = 3;
		piece.transform.position = new Vector3(1.2f, -2, 3.4f);
		piece.transform.parent = parent.transform;
		// A fresh boot holds no saved entry for the piece.
		Assert.False(SaveState.HasPiece(piece));
		// Saving and reading back happen under a culture that uses a comma as the decimal mark, so
		// 1.2 must still come back as 1.2.
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture, comma = (System.Globalization.CultureInfo)culture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		System.Globalization.CultureInfo.CurrentCulture = comma;
		try
		{
			SaveState.Save(piece);
			Assert.Equal(new Vector3(1.2f, -2, 3.4f), SaveState.GetPos(piece));
		}
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
		Assert.True(SaveState.hasSaveState);
		// HasSave takes the name of the current image.
		Assert.Equal("AsiF2", PlayerPrefs.GetString("HasSave"));
		Assert.True(SaveState.HasPiece(piece));
		Assert.Equal("PieceParent", SaveState.GetParent(piece));
		piece.transform.position = Vector3.zero;
		Assert.True(SaveState.Load(piece));
		Assert.Equal(new Vector3(1.2f, -2, 3.4f), piece.transform.position);
		piece.transform.parent = null;
		// Once saved without a parent, Load returns false.
		SaveState.Save(piece);
		Assert.False(SaveState.Load(piece));
		SaveState.DeleteSave();
		Assert.False(SaveState.HasPiece(piece));
		Assert.False(SaveState.hasSaveState);
		// Keys are built from pieceNum, here 3, and DeleteSave removes them.
		Assert.False(PlayerPrefs.HasKey("Parent_3"));
	}
}
