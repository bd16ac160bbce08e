/*
 * Builds the puzzle scene. Start reads grid size, image name and platform from PlayerPrefs, lays
 * out board slots and opens a tar archive. It loads the full image and one PNG per piece from
 * loose files or the archive, then creates each piece, binds it to a board slot and parents it to
 * a slider key. After that it enables play and destroys itself. Two other builders, one making
 * meshes from a corner grid and edge templates and one cutting overlapping regions from fullImage,
 * share the currentPiece counter and the slot indexer, so board slots must exist before any piece.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;


using SharpCompress.Archives;
using SharpCompress.Archives.Tar;
using SharpCompress.Common;
using SharpCompress.Readers;
using SharpCompress.Writers;

/// <summary>
/// Create Meshes
/// </summary>
public class CreatePuzzlePieces : MonoBehaviour
{
    public AnimationCurve[] curves;
   
    public Texture2D fullImage;
    Texture2D workingImage;
   
    public Material sourceMaterial;
    public Material fullPuzzleMaterial;
    public Material pieceMaterial;
   
    public Transform puzzlePiece;
    public Transform placementBox;
    public Transform board;
    public Transform fullImageObj;
    public Transform boardPiece;
    
    /// <summary>
    /// Fraction of a piece's length added for each shared side in CreatePuzzle; 0.5 on a 96-pixel
    /// piece gives 48 pixels of overlap.
    /// </summary>
    Vector2 percentOverlap = new Vector2(0.5f,0.5f);
    /// <summary>
    /// Inspector defaults only; Start overwrites both from PlayerPrefs before anything is built.
    /// </summary>
    public int numPiecesX = 5;
    public int numPiecesY = 5;
   
    /// <summary>
    /// Filled by CreateBoardPieces: index 0 is the slot at lowest x in the highest-z row, counting
    /// along x, then row by row toward lower z.
    /// </summary>
    public Transform[] _boardPieces;
    /// <summary>
    /// Indexer over _boardPieces that clamps indexes past the end to the last slot.
    /// </summary>
    __boardPieces boardPieces;

    /// <summary>
    /// Running piece index shared by the commit methods; each created piece takes the current
    /// value, then increments it, so it also selects the matching board slot and mask.
    /// </summary>
    int currentPiece;
    Vector2 currentLoc;
    Vector2 workingLoc;
    
    Piece[] pieces;
    Color[] workingColor;
    int mip;
    Texture2D pieceImg;
    Piece newPiece;
    Transform newCompletePiece;
    MeshRenderer mr;

    Vector2 pieceSize;
    int pieceType;
    Vector3 lockCoords;
    Vector2 pieceLength;
    Vector2 overlap;
    
    RandomizeSlider randomizeSlider;
    int[] randomSliderPieces;    
    
    // mask stuff
    CreateAllMasks createAllMasks;
    /// <summary>
    /// One entry per piece, indexed y * numPiecesX + x, holding packed edge codes: x top, y right,
    /// z bottom, w left.
    /// </summary>
    public Vector4[] allMasks;
    ClearCorner clearCorner;
    AlphaMask alphaMask;
    
    float xoffset;
    float yoffset;
    Vector3 pieceScale;
    public GameObject boardPiecePrefab;
    
    string puzzleName;
    string platform;
    
    /// <summary>
    /// Opened in Start and disposed once the pieces are built; entries keeps only the entries for
    /// the current grid size and puzzle, keyed by their full path.
    /// </summary>
    TarArchive arc;
    Dictionary<string, TarArchiveEntry> entries = new Dictionary<string, TarArchiveEntry>();
    
    /// <summary>
    /// Splits the board's local scale into numPiecesX by numPiecesY cells and puts one slot at each
    /// cell centre. Example: board 10 wide, 5 pieces gives xoffset 2, so the first column centre is
    /// minx + 1.
    /// </summary>
    void CreateBoardPieces()
    {
        xoffset = board.transform.localScale.x / numPiecesX;
        yoffset = board.transform.localScale.z / numPiecesY;
        pieceScale = new Vector3(xoffset, 1, yoffset);
        // Lower-left corner of the board in world X/Z; the slot height is fixed at -47.
        var minx = board.transform.position.x - board.transform.localScale.x / 2;
        var minz = board.transform.position.z - board.transform.localScale.z / 2;
        var initialPos = new Vector3(minx, -47, minz);
        
        // This local hides the field, so slot numbering here starts at 0 and leaves the field used
        // by the piece builders untouched.
        int currentPiece = 0;
        _boardPieces = new Transform[numPiecesX*numPiecesY];
        // Play stays off while the puzzle is built; Start turns it back on at the end.
        Piece.gameOn = false;
        // Rows run from the highest z down, so slot 0 sits at the far edge and numbers rise along
        // x first.
        for (int j = numPiecesY - 1; j >= 0; j--)
        {
            for (int i = 0; i < numPiecesX; i++)
            {
                // Cell origin plus half a cell gives the centre; e.g. i=2 with xoffset 2 lands at
                // minx + 1 + 4.
                var piece = Instantiate(boardPiecePrefab, initialPos+pieceScale*.5f+new Vector3(xoffset * i, 0, yoffset * j), Quaternion.identity) as GameObject;
                
                piece.transform.parent = board.transform;
                // Padding to three digits keeps names in order, e.g. BoardPiece007.
                piece.transform.name = "BoardPiece" + currentPiece.ToString().PadLeft(3, '0');
                
                piece.GetComponent<BoardPiece>().boardPieceNumber = currentPiece;
                _boardPieces[currentPiece] = piece.transform;
                currentPiece++;
            }
        }
        
    }
    
    /// <summary>
    /// Runs as a coroutine so it can wait for SliderSelector and pause before enabling play.
    /// </summary>
    IEnumerator Start()
    {
        // The stored value can carry a trailing space: it is compared with "PC " and "iPad " later
        // and trimmed with TrimEnd before it goes into paths.
        platform = PlayerPrefs.GetString("Platform");
        
        // Wrapper created before any piece lookup; it reads _boardPieces lazily, so
        // CreateBoardPieces only has to run before pieces are created.
        boardPieces = new __boardPieces(this);
        numPiecesX = PlayerPrefs.GetInt("SetPuzzleSizeX");
        numPiecesY = PlayerPrefs.GetInt("SetPuzzleSizeY");
        puzzleName = PlayerPrefs.GetString("CurrentImage");

        if (fullImageObj == null)
        {
            fullImageObj = GameObject.Find("FullPuzzleImageEnd Cube").transform;
        }
        // Centres the full-image object over the board and matches its X/Z size while keeping its
        // own height.
        fullImageObj.transform.position = new Vector3(board.position.x, fullImageObj.position.y, board.position.z);
        fullImageObj.localScale = new Vector3(board.localScale.x, fullImageObj.localScale.y, board.localScale.z);
        Debug.Log(puzzleName);
        // Must come before piece creation because the piece builders read slot positions through
        // boardPieces.
        CreateBoardPieces();
        
        if (CutPiece.instance == null) wait(0.1f);
        
        Time.timeScale = 1.0f;
        
        // Example: platform "PC ", grid 5x5, image Cat gives "PC/5x5/Cat/full".
        string imageName = string.Format("{0}/{1}x{2}/{3}/full", platform.TrimEnd(' '), numPiecesX, numPiecesY,puzzleName);
        Debug.Log(imageName);
        
        string path = string.Empty;
        string dataPath = Application.dataPath;
        // Cuts the last path segment, leaving the folder that contains the data folder; it is the
        // base for the loose-file check.
        dataPath = dataPath.Substring(0, dataPath.LastIndexOf("/"));
        // Drops the platform segment, so the example becomes "/images/5x5/Cat/full.png".
        path = path + "/images/" + imageName.Substring(imageName.IndexOf('/') + 1) + ".png";

        

        
        
        Debug.Log("(*)" + path);

        
        
        MemoryStream tarStream = null;

        // A per-puzzle .bin in StreamingAssets takes priority and is read fully into memory;
        // otherwise the shared images.bin in the working directory is streamed.
        string multiTarPath = Application.streamingAssetsPath + "/" + puzzleName + ".bin";
        print(multiTarPath);
        if(File.Exists(multiTarPath))
        {
            print("using ReadAllBytes");
            byte[] tarFile = File.ReadAllBytes(multiTarPath);
            tarStream = new MemoryStream(tarFile);
            arc = TarArchive.Open(tarStream);
        }
        else
        {
            print("using FileStream");
            // With LeaveStreamOpen false, disposing the archive also closes this file stream.
            arc = TarArchive.Open(new FileStream("./images.bin", FileMode.Open), new ReaderOptions { LeaveStreamOpen = false });
        }
        
        

        // Key "images/5x5/Cat/full.png" splits to segments where p[1] is "5x5" and p[2] is "Cat";
        // only entries matching both the grid size and the puzzle name are kept.
        foreach (TarArchiveEntry entry in arc.Entries)
        {
            string[] p = entry.Key.Split('/');
            if(p[1]==String.Format("{0}x{1}", numPiecesX, numPiecesY) && p[2]==puzzleName)
                entries.Add(entry.Key, entry);
        }
        
        // Placeholder size; LoadImage resizes the texture to the decoded PNG.
        Texture2D stex = new Texture2D(480, 640, TextureFormat.ARGB32, false);
        // A loose file beside the data folder overrides the archived copy.
        if (!File.Exists(dataPath + path))
        {
            TarArchiveEntry fileEntry = null;
            Debug.Log(path.TrimStart('/'));
            // Archive keys have no leading slash, so the lookup trims it from the path.
            if (!entries.TryGetValue(path.TrimStart('/'), out fileEntry))
            {
                Debug.Log("WTFBBQ!?! Yes it does!!!");
            }
            Debug.Log(":=:"+fileEntry.Key);
            Stream s = fileEntry.OpenEntryStream();
            byte[] bytes = StreamToArray(s);
            s.Dispose();
            stex.LoadImage(bytes);
        }
        else
        {
            stex.LoadImage(File.ReadAllBytes(dataPath + path));
            
            // Copies the lower-left 480x640 block into a fresh ARGB32 texture without mipmaps,
            // which needs the loaded image to be at least that size.
            var colors = stex.GetPixels(0,0,480,640);
            stex = new Texture2D(480, 640, TextureFormat.ARGB32, false);
            stex.SetPixels(0,0,480,640,colors);
            stex.Apply();
        }
        // Both the full-image object and the fullImage field use this texture.
        fullImage = stex;
        fullImageObj.renderer.material.mainTexture = fullImage;
        print(fullPuzzleMaterial.mainTexture);
        
        // Sized to the grid; filled by whichever commit method builds the pieces.
        pieces = new Piece[numPiecesX * numPiecesY]; 
        
        //create randomized numbers for slider keys
        randomizeSlider = gameObject.GetComponent<RandomizeSlider>();
        // Random slider order, read by CommitPiece to choose slider key names.
        randomSliderPieces = randomizeSlider.RandomizeSliderPieces(numPiecesX, numPiecesY);
        
        while (SliderSelector.instance == null) yield return StartCoroutine(wait(0.1f));
        // Reached only once SliderSelector exists; the loop above yields every 0.1 seconds, so
        // frames keep running while it waits.
        CreateSimplifiedPieces();
        // All entry streams have been read by this point, so the archive and its underlying stream
        // can close.
        arc.Dispose();
        yield return new WaitForSeconds(0.25f);
        // The short pause lets the new pieces settle before input is enabled.
        Piece.gameOn = true;
        // This builder object is single-use and removes itself once the puzzle exists.
        Destroy(gameObject);
    }
    
    /// <summary>
    /// Zero or negative yields a single frame; otherwise it waits t seconds. It only delays when
    /// driven by StartCoroutine or a yield.
    /// </summary>
    IEnumerator wait(float t) {
        if (t<=0) yield return 0; else yield return new WaitForSeconds(t);
    }
    
    /// <summary>
    /// These properties forward to the CutPiece singleton, so reads and writes share its state.
    /// </summary>
    CutPiece.Template[] templates { 
        get { return CutPiece.instance.templates; }
        set { CutPiece.instance.templates = value; }
    }
    CutPiece.Edges[,] edges {
        get { return CutPiece.instance.edges; }
        set { CutPiece.instance.edges = value; }
    }
    public Vector2[,] corners;
    
    /// <summary>
    /// Each getter reads one component of the piece's packed edge code, using the same row-major
    /// index as allMasks.
    /// </summary>
    int getTopEdge(int xPiece, int yPiece) {
        int index = yPiece * numPiecesX + xPiece;
        return (int)allMasks[index].x;
    }
    int getRightEdge(int xPiece, int yPiece) {
        int index = yPiece * numPiecesX + xPiece;
        return (int)allMasks[index].y;
    }
    int getBottomEdge(int xPiece, int yPiece) {
        int index = yPiece * numPiecesX + xPiece;
        return (int)allMasks[index].z;
    }
    int getLeftEdge(int xPiece, int yPiece) {
        int index = yPiece * numPiecesX + xPiece;
        return (int)allMasks[index].w;
    }
    /// <summary>
    /// Maps an edge code to a template index with integer division: 20 gives 8, -23 gives 10, -11
    /// gives 4, and 0 stays 0.
    /// </summary>
    int translateEdge(int edge) {
        int ret = (Mathf.Abs(edge) - 3) / 2;
        if (edge == 0) ret = 0;
        return ret;
    }
    /// <summary>
    /// In C#, % keeps the sign of the dividend, so negative odd codes give -1 and count as not
    /// flipped; -23 is reversed but not flipped.
    /// </summary>
    bool isEdgeFlipped(int edge) {
        return edge % 2 == 1;
    }
    bool isEdgeReversed(int edge) {
        return edge < 0;
    }
    /// <summary>
    /// Loads each piece's prepared PNG and sizes it by world units per image pixel, then binds it
    /// to its board slot and slider key.
    /// </summary>
    void CreateSimplifiedPieces()
    {
        //Sizes made for 480x640 images
        float size = Camera.mainCamera.orthographicSize*2/Screen.height;
        
        // Platform overrides: on "PC " a 480-pixel-wide image spans the board width exactly; "iPad
        // " uses 648 pixels.
        if (platform == "PC ") size = board.transform.lossyScale.x/480;
        if (platform == "iPad ") size = board.transform.lossyScale.x/648;
        
        // One slot's width in world units.
        float boardPixels = board.transform.lossyScale.x / numPiecesX;
        
        // If using LOAD
        bool hasSaveState = SaveState.hasSaveState;
        
        // Rows in the outer loop and columns in the inner one, so currentPiece follows the same
        // row-major order as the piece file names.
        for(int j = 0; j < numPiecesY; j++)
        {
            for(int i = 0; i < numPiecesX; i++)
            {                
                Transform piece = (Transform)Instantiate(puzzlePiece, Vector3.zero, puzzlePiece.rotation);
                
                if(piece==null)
                {
                    Debug.LogError("piece is null");
                }
                
                
                
                // The bracket pair is row, then column; e.g. "[1,3]" is row 1, column 3.
                string imageName = string.Format("{0}/{1}x{2}/{3}/[{4},{5}]", platform.TrimEnd(' '), numPiecesX, numPiecesY,puzzleName, j, i);
                Debug.Log(imageName);
                
                // 4x4 placeholder that LoadImage resizes to the piece's PNG.
                Texture2D piecetexture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                // Relative to the working directory, unlike the full-image path.
                string path = "images/" + imageName.Substring(imageName.IndexOf('/') + 1) + ".png";
                
                if (!File.Exists(path))
                {
                    TarArchiveEntry fileEntry = null;
                    Debug.Log(path);
                    if (!entries.TryGetValue(path.TrimStart('/'), out fileEntry))
                    {
                        Debug.Log("WTFBBQ!?! Yes it does!!!");
                    }
                    Debug.Log(":=:" + fileEntry.Key);
                    Stream s = fileEntry.OpenEntryStream();
                    byte[] bytes = StreamToArray(s);
                    s.Dispose();
                    piecetexture.LoadImage(bytes);
                }
                else
                {
                    Debug.Log(path);
                    piecetexture.LoadImage(File.ReadAllBytes(path));
                }
                if(piecetexture==null)
                {
                    Debug.LogError("texture is null");
                }
                
                piece.renderer.material = pieceMaterial;
                piece.renderer.material.mainTexture = piecetexture;
                
                
                // World size follows the image's pixel size; e.g. board 10 wide on PC gives 10/480
                // per pixel, so a 144-pixel piece is 3 units wide.
                piece.localScale = new Vector3(piecetexture.width * size, 1, piecetexture.height * size);
                
                Piece newPiecescript = (Piece)piece.GetComponent(typeof(Piece));
                
                // Target slot for this piece; the indexer clamps past-the-end indexes to the last
                // slot.
                lockCoords = boardPieces[currentPiece].position;
                
                newPiecescript.CreatePiece(pieceMaterial, currentPiece, piecetexture, piece.localScale, lockCoords, boardPieces[currentPiece]);
                
                BoxCollider collider = (BoxCollider)newPiecescript.GetComponent(typeof(BoxCollider));
                // Collider size is in local units, so dividing by the piece scale gives a world
                // footprint of one slot: slot 2, scale 3 gives 0.667 local, 2 world.
                collider.size = new Vector3(boardPixels / piece.localScale.x, 1f, boardPixels / piece.localScale.z);

                while (SliderSelector.instance == null) wait(0.1f);
                // The returned slider key carries the piece; its offset is added to the key and
                // the piece is parented so it moves with the key.
                newPiecescript.mySliderKey = SliderSelector.instance.insertRandomly(newPiecescript.transform);
                
                newPiecescript.mySliderKey.position+=newPiecescript.sliderOffset;
                
                piece.parent = newPiecescript.mySliderKey;
                
                pieces[currentPiece] = newPiecescript;
                
                currentPiece++;
                
                
                
            }
        }
    }
    
    /// <summary>
    /// Copies in 1 KB chunks until Read returns 0, so it works on entry streams that cannot seek or
    /// report a length.
    /// </summary>
    static byte[] StreamToArray(Stream NonSeekableStream)
    {
        MemoryStream m = new MemoryStream();
        byte[] buffer = new byte[1024];
        int bytesRead;
        while ((bytesRead = NonSeekableStream.Read(buffer, 0, buffer.Length)) > 0)
        {
            m.Write(buffer, 0, bytesRead);
        }
        return m.ToArray();
    }
    
    /// <summary>
    /// Builds mesh pieces in normalised 0–1 image space: a corner lattice, per-cell edge curves
    /// from the CutPiece templates, then one outline per cell.
    /// </summary>
    void CreateMeshPuzzle()
    {
        corners = new Vector2[numPiecesX + 1, numPiecesY + 1];
        edges = new CutPiece.Edges[numPiecesX, numPiecesY];
        
        float xStep = 1f / numPiecesX;
        float yStep = 1f / numPiecesY;
        
        // create a grid with 5x5 as default NumerousPieces
        
        for (int i = 0; i <= numPiecesX; i++)
        {
            for (int j = 0; j <= numPiecesY; j++)
            {
                // For a 5x5 grid, corners[2,3] is (0.4, 0.6).
                corners[i, j] = new Vector2(i * xStep, j * yStep);
            }
        }
        // dummy mask for debugging
        allMasks[13] = new Vector4(20f, 0, -23f, -11f);
        
        for (int i = 0; i < numPiecesX; i++)
        {
            for (int j = 0; j < numPiecesY; j++)
            {
                // With the fixed mask on cell 13, left code -11 picks template 4 reversed and top
                // code 20 picks template 8.
                int le = getLeftEdge(i, j);
                int l = translateEdge(le);
                
                // horzEdges uses the template chosen by the left code and vertEdges the one chosen
                // by the top code; each gets one point per template node.
                edges[i, j].horzEdges = new Vector2[templates[l].node.Length];
                int te = getTopEdge(i, j);
                int t = translateEdge(te);
                edges[i, j].vertEdges = new Vector2[templates[t].node.Length];
                
                bool leftFlipped = isEdgeFlipped(le);
                bool topFlipped = isEdgeFlipped(te);
                
                bool leftRev = isEdgeReversed(le);
                bool topRev = isEdgeReversed(te);
                
                
                for (int index = 0; index < templates[l].node.Length; index++)
                {
                    Vector2 pos;
                    // Reversal walks the nodes backwards and subtracts from (1,0), so node (0.25,
                    // 0.1) becomes (0.75, -0.1).
                    if (leftRev) {
                        pos = Vector2.right - templates[l].node[templates[l].node.Length - index - 1].position;
                    } else {
                        pos = templates[l].node[index].position;
                    }
                    // Scales the unit template to one cell; a flipped top code mirrors it across
                    // the edge line.
                    pos = new Vector2(pos.x * (1f / numPiecesX), (topFlipped?-pos.y:pos.y) * (1f / numPiecesY));
                    pos += corners[i, j];
                    edges[i, j].horzEdges[index] = pos;
                }
                
                for (int index = 0; index < templates[t].node.Length; index++)
                {
                    Vector2 pos;
                    if (topRev) {
                        pos = Vector2.right - templates[t].node[templates[t].node.Length - index - 1].position;
                    } else {
                        pos = templates[t].node[index].position;
                    }
                    // Swaps x and y so the curve runs along the Y axis; a flipped left code
                    // mirrors it sideways.
                    pos = new Vector2((leftFlipped?-pos.y:pos.y) * (1f / numPiecesX), pos.x * (1f / numPiecesY));
                    pos += corners[i, j];
                    edges[i, j].vertEdges[index] = pos;
                }
            }
        }
        
        for (int i = 0; i < numPiecesY; i++)
        {
            for (int j = 0; j < numPiecesX; j++)
            {
                // Walks the cell outline corner to corner; interior sides insert curve points,
                // while border sides stay straight between corners.
                List<Vector2> points = new List<Vector2>();
                
                points.Add(corners[j, i]);
                if (i > 0) for (int k = 0; k < edges[j, i].horzEdges.Length; k++) {
                    points.Add(edges[j, i].horzEdges[k]);
                }
                points.Add(corners[j + 1, i]);
                if (j < numPiecesX - 1) for (int k = 0; k < edges[j + 1, i].vertEdges.Length; k++) {
                    points.Add(edges[j + 1, i].vertEdges[k]);
                }
                
                points.Add(corners[j + 1, i + 1]);
                // Reverse order keeps the outline winding in one direction around the cell.
                if (i < numPiecesY - 1) for (int k = edges[j, i + 1].horzEdges.Length - 1; k >= 0; k--) {
                    points.Add(edges[j, i + 1].horzEdges[k]);
                }
                points.Add(corners[j, i + 1]);
                if (j > 0) for (int k = edges[j, i].vertEdges.Length - 1; k >= 0; k--) {
                    points.Add(edges[j, i].vertEdges[k]);
                }
                
                var vertices = points.ToArray();
                var tmp = string.Empty;
                for (int id = 0; id < vertices.Length; id++)
                {
                    var v = vertices[id];
                    if (v.x < 0 || v.x > 1 || v.y < 0 || v.y > 1) {
                        tmp+=v + "X , ";
                    }
                    if (v.x == 0 || v.x == 1 || v.y == 0 || v.y == 1) {
                        tmp+=v + "O , ";
                    }
                }
                
                var mesh = createPieceMesh(vertices);
                CommitMeshPiece(mesh, vertices);
            }
        }
        
    }
    
    /// <summary>
    /// Triangulates the 2D outline. Vertices are negated on X/Z, shifted so the first outline point
    /// is the origin, offset by 0.1 and scaled by 5.
    /// </summary>
    public Mesh createPieceMesh(Vector2[] vertices2D)
    {
        // Use the triangulator to get indices for creating triangles
        Triangulator tr = new Triangulator(vertices2D);
        int[] indices = tr.Triangulate();
        
        // Create the Vector3 vertices
        Vector3[] vertices = new Vector3[vertices2D.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            // Example: first point (0.2,0.4) maps to (0.5,0,0.5), and (0.4,0.4) maps to x = -0.5.
            vertices[i] = new Vector3(-vertices2D[i].x, 0, -vertices2D[i].y) -
                new Vector3(-vertices2D[0].x, 0, -vertices2D[0].y);
            vertices[i] += new Vector3(0.1f, 0, 0.1f);
            vertices[i] = new Vector3(vertices[i].x * 5, 0, vertices[i].z * 5);
        }
        
        // Create the mesh
        Mesh msh = new Mesh();
        msh.vertices = vertices;
        // UVs keep the normalised coordinates, so each piece shows its own region of the full
        // texture.
        msh.uv = vertices2D;
        msh.triangles = indices;
        msh.RecalculateNormals();
        msh.RecalculateBounds();
        
        return msh;
    }
    
    /// <summary>
    /// Instantiates the prefab with the mesh on both its filter and collider, which the cast
    /// requires to be a MeshCollider.
    /// </summary>
    private void CommitMeshPiece(Mesh mesh, Vector2[] va)
    {
        // create new game object
        newCompletePiece = (Transform) Instantiate(puzzlePiece, Vector3.zero, puzzlePiece.rotation);
        
        // assign mesh
        newCompletePiece.GetComponent<MeshFilter>().sharedMesh = mesh;
        (newCompletePiece.collider as MeshCollider).sharedMesh = mesh; 
        newCompletePiece.position-=new Vector3(0, 1, 0);
        
        // allocate script and initalize piece
        newPiece = (Piece)newCompletePiece.GetComponent(typeof(Piece));
        lockCoords = boardPieces[currentPiece].position;
        
        
        var masks = allMasks[currentPiece];
        // pieceType, pieceImg and pieceSize are the shared fields as they stand; this path does
        // not set them itself.
        newPiece.CreatePiece(pieceType, sourceMaterial, currentPiece,
                             pieceImg, pieceSize, masks,
                             lockCoords, boardPieces[currentPiece]);
        

        while (SliderSelector.instance == null) wait(0.1f);
        newPiece.mySliderKey = SliderSelector.instance.insertRandomly(newPiece.transform);
        newPiece.mySliderKey.position+=newPiece.sliderOffset;
        
        mr = (MeshRenderer) newCompletePiece.gameObject.GetComponent(typeof(MeshRenderer));
        // All mesh pieces share the full-puzzle material; the UVs select each one's region.
        mr.material = fullPuzzleMaterial;
        
        newCompletePiece.parent = newPiece.mySliderKey;
        
        pieces[currentPiece] = newPiece;
        
        currentPiece++;
    }
    
    void CreatePuzzle()
    {
        // Floors the per-piece pixel size; a 480x640 image in 5x5 gives 96x128 and an overlap of
        // 48x64.
        pieceLength = new Vector2(Mathf.Floor(workingImage.width / numPiecesX), Mathf.Floor(workingImage.height / numPiecesY));
        overlap = new Vector2(Mathf.Floor(pieceLength.x * percentOverlap.x), Mathf.Floor(pieceLength.y * percentOverlap.y));
        
        for (int y = 0; y < numPiecesY; y++)
        {
            for (int x = 0; x < numPiecesX; x++)
            {
                Vector2 numEdges;
                Vector2 workingPos;
                // pieceType numbers the nine border cases row by row: 0–2 first row, 3–5 middle
                // rows, 6–8 last row. numEdges counts overlapping sides per axis, and workingPos
                // tells whether the region reaches left and down.
                if (y == 0)
                {
                    if (x == 0) //Area:Side 1x1
                    {
                        pieceType = 0;
                        numEdges = new Vector2(1, 1);
                        workingPos = new Vector2(0, 0);
                    }
                    else if (x == numPiecesX - 1) //Area:Side 1x2 1st
                    {
                        pieceType = 2;
                        numEdges = new Vector2(1, 1);
                        workingPos = new Vector2(1, 0);
                    }
                    else //Area Flat
                    {
                        pieceType = 1;
                        numEdges = new Vector2(2, 1);
                        workingPos = new Vector2(1, 0);
                    }
                }
                else if (y == numPiecesY - 1)
                {
                    if (x == 0) //Area:Side 1x3
                    {
                        pieceType = 6;
                        numEdges = new Vector2(1, 1);
                        workingPos = new Vector2(0, 1);
                    }
                    else if (x == numPiecesX - 1) //Area:Side 1x2 2nd
                    {
                        pieceType = 8;
                        numEdges = new Vector2(1, 1);
                        workingPos = new Vector2(1, 1);
                    }
                    else //Area Flat
                    {
                        pieceType = 7;
                        numEdges = new Vector2(2, 1);
                        workingPos = new Vector2(1, 1);
                    }
                }
                else if (x == 0)
                {
                    pieceType = 3;
                    numEdges = new Vector2(1, 2);
                    workingPos = new Vector2(0, 1);
                }
                else if (x == numPiecesX - 1)
                {
                    pieceType = 5;
                    numEdges = new Vector2(1, 2);
                    workingPos = new Vector2(1, 1);
                }
                else
                {
                    pieceType = 4;
                    numEdges = new Vector2(2, 2);
                    workingPos = new Vector2(1, 1);
                }
                // Interior example x=2, y=1: currentLoc (192,128), pieceSize (192,256), workingLoc
                // (144,64).
                currentLoc = new Vector2(pieceLength.x * x, pieceLength.y * y);
                pieceSize = new Vector2(pieceLength.x + overlap.x * numEdges.x, pieceLength.y + overlap.y * numEdges.y);
                workingLoc = new Vector2(currentLoc.x - overlap.x * workingPos.x, currentLoc.y - overlap.y * workingPos.y);
                // Pixels read here stay in workingColor until CommitPiece turns them into the
                // piece texture.
                workingColor = fullImage.GetPixels((int)workingLoc.x, (int)workingLoc.y, (int)pieceSize.x, (int)pieceSize.y, mip);
                
                CommitPiece();
            }
        }
    }
    
    void CommitPiece()
    {
        // Texture matches the overlapped region; corner clearing and the alpha mask then shape it
        // with this piece's edge codes.
        pieceImg = new Texture2D((int)pieceSize.x, (int)pieceSize.y, TextureFormat.ARGB32, false);
        pieceImg.SetPixels(workingColor, mip);
        pieceImg.Apply(false);
        pieceImg = clearCorner.ClearSingleCorner(pieceImg, pieceType, pieceLength, overlap);
        pieceImg = alphaMask.SetMask(pieceImg, pieceType, pieceLength, overlap, allMasks[currentPiece]);
        
        
        
        // create new game object
        newCompletePiece = (Transform) Instantiate(puzzlePiece, Vector3.zero, puzzlePiece.rotation);
        newCompletePiece.position-=new Vector3(0, 1, 0);
        
        // allocate script and initalize piece
        newPiece = (Piece)newCompletePiece.GetComponent(typeof(Piece));
        lockCoords = boardPieces[currentPiece].position;
        newPiece.CreatePiece(pieceType, sourceMaterial, currentPiece,
                             pieceImg, pieceSize, allMasks[currentPiece],
                             boardPieces[currentPiece].position, boardPieces[currentPiece]);
        
        //index of sliderKeyArray - which pieces sits in the slider
        if (randomSliderPieces[currentPiece] + 1 < 10)
        {
            // Slider keys are named with a two-digit, one-based number: index 4 finds SliderKey05
            // and index 11 finds SliderKey12.
            newPiece.mySliderKey = GameObject.Find("SliderKey0" + (randomSliderPieces[currentPiece] + 1)).transform;
        }
        else
        {
            newPiece.mySliderKey = GameObject.Find("SliderKey" + (randomSliderPieces[currentPiece] + 1)).transform;
        }
        
        //set the slider location offset per corner or side so the pieces aren't crooked when they move are moved
        //sides
        if (newPiece.pType <= 2)
        {
            // First-row types shift +0.85 on z and last-row types -0.85; left and right columns
            // then shift ±0.2 on x. Type 2 adds (-0.2, 0, 0.85).
            newPiece.sliderOffset +=new Vector3(0f, 0, 0.85f);
        }
        else if (newPiece.pType >=6 && newPiece.pType <=8)
        {
            newPiece.sliderOffset -=new Vector3(0f, 0, 0.85f);
        }
        
        //left corners
        if (newPiece.pType == 0  ||  newPiece.pType == 3  ||  newPiece.pType == 6)
        {
            newPiece.sliderOffset +=new Vector3(0.2f, 0, 0f);
        }
        //right corners
        if (newPiece.pType == 2  ||  newPiece.pType == 5  ||  newPiece.pType == 8)
        {
            newPiece.sliderOffset -=new Vector3(0.2f, 0, 0f);
        }
        
        newPiece.mySliderKey.position+=newPiece.sliderOffset;
        
        
        mr = (MeshRenderer) newCompletePiece.gameObject.GetComponent(typeof(MeshRenderer));
        mr.material = newPiece.mat;
        
        // Width and depth are the prefab's x scale times the piece's share of the image; 192 of
        // 480 pixels gives 0.4.
        newCompletePiece.localScale = new Vector3(puzzlePiece.localScale.x*(pieceSize.x/fullImage.width)
                                                  , newCompletePiece.localScale.y
                                                  ,puzzlePiece.localScale.x*(pieceSize.y/fullImage.height));
        
        
        // Parenting makes the piece follow its slider key.
        newCompletePiece.parent = newPiece.mySliderKey;
        
        pieces[currentPiece] = newPiece;
        
        currentPiece++;
    }
    
    /// <summary>
    /// Read-only view over the owner's slot array.
    /// </summary>
    public class __boardPieces
    {
        CreatePuzzlePieces inst;
        
        public __boardPieces(CreatePuzzlePieces ins)
        {
            inst = ins;
        }
        
        public Transform this[int i]
        {
            get
            {
                // An index at or past the end returns the last slot; with 25 slots, index 30 gives
                // slot 24.
                if (i >= inst._boardPieces.Length)
                {
                    return inst._boardPieces[inst._boardPieces.Length - 1];
                }
                return inst._boardPieces[i];
            }
        }
    }
}
