using UnityEngine;
using System;
using System.Collections.Generic;


public class CutPiece : MonoBehaviour
{
    // diff puzzle image
    public Texture2D fullImage;

    // the material to apply to the cut piece
    public Material fullPuzzleMaterial;

    /// <summary>
    /// This is set in Start, so it stays null for code that runs in another object's Awake.
    /// </summary>
    static public CutPiece instance;

    //holds all the corners of the puzzle puieces
    public Vector2[,] corners;

    //holds all the edges of the puzzle pieces
    [SerializeField]
    public Edges[,] edges;

    //necessary to hold generator in scene for some reason
    private Transform[] pieces;

    //templates for our puzzle pieces edges
    public Template[] templates;

    //holds the slider pieces
    private RandomizeSlider randomizeSlider;
    private int[] randomSliderPieces;

    //size of puzzle
    public int numPiecesX = 5;
    public int numPiecesY = 5;

    void Start()
    {
        instance = this;
    }



    [System.Serializable]
    public class Node
    {
        public Vector2 position;
        public Vector2 bisector;
    }

    //holds the links between pieces
    [System.Serializable]
    public class Template
    {
        public Node[] node;
    }

    //creates the puzzle
    void CreatePuzzle()
    {
        //creating the corners and edges of the puzzle pieces

        //holds all corner positions
        corners = new Vector2[numPiecesX + 1, numPiecesY + 1];

        //holds all edges
        edges = new Edges[numPiecesX, numPiecesY];

        //gets the width and height of our pieces
        float width = 1f / numPiecesX;
        float height = 1f / numPiecesY;

        //create the corners
        for (int x = 0; x <= numPiecesX; x++)
        {
            for(int y = 0; y <= numPiecesY; y++)
            {

                // Corners lie on a unit grid. With a 5x5 board, corner (2,3) is at (0.4, 0.6).
                corners[x, y] = new Vector2(x * width, y * height);
            }
        }
        
        //create the edges
        for (int x = 0; x < numPiecesX; x++)
         {
            for (int y = 0; y < numPiecesY; y++)
            {
                // select the template
                int id1 = UnityEngine.Random.Range(0, templates.Length);

                int id2 = UnityEngine.Random.Range(0, templates.Length);

                // generate the horizentale edge from left to right
                edges[x, y].horzEdges = new Vector2[templates[id1].node.Length];

                // generate the vertical edge from top to bottom
                edges[x, y].vertEdges = new Vector2[templates[id2].node.Length];


                // generate some random value to flip the piece horizental anyway verticale
                bool horzFlip = UnityEngine.Random.Range(-1, 1) < 0;
                // Random.Range(-1,1) returns -1 or 0, so each flip has a 50% chance.
                bool vertFlip = UnityEngine.Random.Range(-1, 1) < 0;

                // some random value for flipping the horzEdge points verticaly
                bool horzPointsFlip = UnityEngine.Random.Range(-1, 1) < 0;
                // some random value for flipping the vertEdge points horizontaly
                bool vertPointsFlip = UnityEngine.Random.Range(-1, 1) < 0;            

                for (int i = 0; i < templates[id1].node.Length; i++)
                {
                    Vector2 point;

                    if (horzPointsFlip)
                    {
                        // flip as you'd like
                        point = (Vector2.right - templates[id1].node[templates[id1].node.Length - i - 1].position);
                    }
                    else
                    {
                        point = templates[id1].node[i].position;
                    }
                    
                    // Template x runs along the edge and is scaled by piece width. Template y is
                    // the bulge and is scaled by piece height.
                    point = new Vector2(point.x * (1f / numPiecesX), (vertFlip ? -point.y : point.y) * (1f / numPiecesY));
                    point += corners[x, y];

                    edges[x, y].horzEdges[i] = point;
                }


                for (int i = 0; i < templates[id2].node.Length; i++)
                {
                    Vector2 vect;

                    if (vertPointsFlip)
                    {
                        // flip as you'd like
                        vect = (Vector2.right - templates[id2].node[templates[id2].node.Length - i - 1].position);
                    }
                    else
                    {
                        vect = templates[id2].node[i].position;
                    }

                    // For vertical edges the template axes are swapped, so the bulge lies along x
                    // and the run along y.
                    vect = new Vector2((horzFlip ? -vect.y : vect.y) * (1f / numPiecesX), vect.x * (1f / numPiecesY));
                    vect += corners[x, y];

                    edges[x, y].vertEdges[i] = vect;
                }
            }
        }

        //construct the temporary polygon arrays
        //this is basically creating puzzle pieces visually and the collider for our pieces
        for (int x = 0; x < numPiecesX; x++)
        {
            for (int y = 0; y < numPiecesY; y++)
            {

                List<Vector2> vertices2D = new List<Vector2>();
            
                // Points are added in order (top, right, bottom reversed, left reversed) so the
                // outline goes one way around without crossing itself.
                vertices2D.Add(corners[x, y]);
                // Border sides have no edge points and stay straight between corners.
                if (y > 0)
                {
                    //it's a horizontal edge, so from the node point of view, we generate the top points
                    for (int i = 0; i < edges[x, y].horzEdges.Length; i++)
                    {
                        vertices2D.Add(edges[x, y].horzEdges[i]);
                    }
                }
                vertices2D.Add(corners[x + 1, y]);

                if (x < numPiecesX - 1)
                {
                    //it's a vertical edge, so from the node point of view, we generate the right points
                    for (int j = 0; j < edges[x + 1, y].vertEdges.Length; j++)
                    {
                        vertices2D.Add(edges[x + 1, y].vertEdges[j]);
                    }
                }
                vertices2D.Add(corners[x + 1, y + 1]);
                if (y < numPiecesY - 1)
                {
                    //it's a horizontal edge, so from the node point of view, we generate the bottom points (backward)
                    for (int i = edges[x, y + 1].horzEdges.Length - 1; i >= 0; i--)
                    {
                        vertices2D.Add(edges[x, y + 1].horzEdges[i]);
                    }
                }

                vertices2D.Add(corners[x, y + 1]);
                if (x > 0)
                {
                    //it's a vertical edge, so from the node point of view, we generate the left points (backward)
                    for (int j = edges[x, y].vertEdges.Length - 1; j >= 0; j--)
                    {
                        vertices2D.Add(edges[x, y].vertEdges[j]);
                    }
                }
            
                Mesh m = createPieceMesh(vertices2D.ToArray());

                //creating the visual piece with collider
                GameObject go = GameObject.CreatePrimitive(PrimitiveType.Plane);
                go.renderer.material = fullPuzzleMaterial;
                go.GetComponent<MeshFilter>().mesh = m;
                (go.collider as MeshCollider).sharedMesh = m;
                go.transform.localPosition = new Vector3(x, y, 0); // remove this to have the erase at the center
            }
        }
    }

    void Update()
    {
    }

    public Mesh createPieceMesh(Vector2[] vertices2D)
    {
        // Use the triangulator to get indices for creating triangles
        Triangulator tr = new Triangulator(vertices2D);
        int[] indices = tr.Triangulate();

        // Create the Vector3 vertices
        Vector3[] vertices = new Vector3[vertices2D.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i] = new Vector3(vertices2D[i].x, vertices2D[i].y, 0);
        }

        // Create the mesh
        Mesh msh = new Mesh();

        msh.vertices = vertices;
        // The 2D outline is reused as uv, which lines the texture up with the piece's place in the
        // unit square.
        msh.uv = vertices2D;
        msh.triangles = indices;
        msh.RecalculateNormals();
        msh.RecalculateBounds();

        return msh;
    }

    //holds all the edges
    [Serializable]
    public struct Edges
    {
        //horizontal and vertical edges
        public Vector2[] horzEdges;
        public Vector2[] vertEdges;
    }
}
