/*
 * Splits the unit square into a columns-by-rows grid of jigsaw pieces when the component starts.
 * It first fills a lattice of corner points, then builds one jittered, randomly flipped tab curve
 * per cell for its horizontal and vertical sides from edgeTemplate. Each piece's outline walks its
 * four corners and borrows neighbouring cells' curves, so adjacent pieces share the exact same
 * points and fit together. Each outline is triangulated into a mesh and placed on a new quad
 * parented to this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class puzzleMesher : MonoBehaviour {

	public int rows;
	public int columns;
	public Material material;
	
	public Vector2[,] corners;
	[SerializeField]
	public Edges[,] edges;
	
	/// <summary>
	/// Tab shape in cell-relative units: x runs along the side and y is the bulge; Start scales it
	/// by the cell size.
	/// </summary>
	public Vector2[] edgeTemplate;
	
	public Vector2 rotate(Vector2 vec2, float angle) {
		return new Vector2(vec2.x * Mathf.Cos(angle) - vec2.y * Mathf.Sin(angle), vec2.y * Mathf.Cos(angle) + vec2.x * Mathf.Sin(angle));
	}

	// Use this for initialization
	void Start () {
		// A 3x2 grid gives a 4x3 lattice; with columns 4, xScale is 0.25 and corners fall at x 0,
		// 0.25, 0.5, 0.75 and 1.
		corners = new Vector2[columns+1,rows+1];
		edges = new Edges[columns,rows];
		
		// Jitter reaches one sixty-fourth of a cell, e.g. about 0.0039 when columns is 4.
		float xScale = 1.0f / columns,
		yScale = 1.0f / rows,
		offsetSize = xScale / 64,
		offsetSizeY = yScale / 64;
		
		for (int i = 0; i <= columns; i++) {
			for (int j = 0; j <= rows; j++) {
				corners[i,j] = new Vector2(i * xScale, j * yScale);
			}
		}
		
		for (int i = 0; i < columns; i++) {
			for (int j = 0; j < rows; j++) {
				// Edges is a struct, but indexing the array element writes the arrays into the
				// stored element rather than a copy.
				edges[i,j].horzEdges = new Vector2[edgeTemplate.Length];
				edges[i,j].vertEdges = new Vector2[edgeTemplate.Length];
				
				// The integer overload returns -1 or 0, so each flip is chosen roughly half the
				// time.
				bool flipX = Random.Range(-1,1) < 0;
				bool flipY = Random.Range(-1,1) < 0;
				
				for (int k = 0; k < edgeTemplate.Length; k++) {
					Vector2 newV = edgeTemplate[k];
					// Lays the template along the side starting at corner (i,j), with flipY
					// turning the tab to the other side.
					newV = new Vector2(newV.x * (1.0f / columns), (flipY ? -newV.y : newV.y) * (1.0f / rows));
					newV += corners[i,j];
					newV += new Vector2(Random.Range(-offsetSize, offsetSize),Random.Range(-offsetSizeY, offsetSizeY));
					edges[i,j].horzEdges[k] = newV;
					
					newV = edgeTemplate[k];
					// Swaps template axes so the same curve runs along the y side, with flipX
					// choosing the bulge direction.
					newV = new Vector2((flipX ? -newV.y : newV.y) * (1.0f / columns), newV.x * (1.0f / rows));
					newV += corners[i,j];
					newV += new Vector2(Random.Range(-offsetSize, offsetSize),Random.Range(-offsetSizeY,offsetSizeY));
					edges[i,j].vertEdges[k] = newV;
				}
			}
		}
		
		//Main Loop
		for (int i = 0; i < columns; i++) {
			for (int j = 0; j < rows; j++) {
				List<Vector2> verts = new List<Vector2>();
				verts.Add(corners[i,j]);
				//Top Edge
				if(j>0) {
					for (int k = 0; k < edges[i,j].horzEdges.Length; k++) {
						verts.Add(edges[i,j].horzEdges[k]);
					}
				}
				verts.Add(corners[i+1,j]);
				//Right Edge
				if(i<columns-1) {
					for (int k = 0; k < edges[i,j].vertEdges.Length; k++) {
						verts.Add(edges[i+1,j].vertEdges[k]);
					}
				}
				verts.Add(corners[i+1,j+1]);
				//Bottom Edge
				if(j<rows-1) {
					// Curves are stored in increasing order, so the bottom and left sides are
					// walked backwards to keep the outline going one way round.
					for (int k = edges[i,j].horzEdges.Length-1; k >= 0; k--) {
						verts.Add(edges[i,j+1].horzEdges[k]);
					}
				}
				verts.Add(corners[i,j+1]);
				//Left Edge
				if(i>0) {
					for (int k = edges[i,j].vertEdges.Length-1; k >= 0; k--) {
						verts.Add(edges[i,j].vertEdges[k]);
					}
				}

				Mesh theMesh = createPieceMesh(verts.ToArray());
				print(theMesh.vertexCount);
				
				// The quad supplies a renderer and collider, but both get the piece mesh instead
				// of the quad mesh.
				GameObject go = GameObject.CreatePrimitive(PrimitiveType.Quad);
				go.renderer.material = material;
				go.GetComponent<MeshFilter>().mesh = theMesh;
				(go.collider as MeshCollider).sharedMesh = theMesh;
				
				
				go.transform.parent = this.transform;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	[System.Serializable]
	public struct Edges {
		public Vector2[] horzEdges;
		public Vector2[] vertEdges;
	}
	
	/// <summary>
	/// Drops the 2D outline onto z = 0; since the UVs equal the positions, the material spans the
	/// whole 0 to 1 puzzle and each piece shows its own part.
	/// </summary>
	public Mesh createPieceMesh(Vector2[] vertices2D) {
		Triangulator tr = new Triangulator (vertices2D);
		int[] indices = tr.Triangulate();
		Vector3[] vertices = new Vector3[vertices2D.Length];
		for (int i=0; i<vertices.Length; i++) {
			vertices[i] = new Vector3(vertices2D[i].x, vertices2D[i].y, 0);
		}
		Mesh msh = new Mesh ();
		msh.vertices = vertices;
		msh.uv = vertices2D;
		msh.triangles = indices;
		msh.RecalculateNormals ();
		msh.RecalculateBounds ();
		return msh;
	}
}
