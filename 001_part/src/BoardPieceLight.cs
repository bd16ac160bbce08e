/*
 * Shows highlight effects on the board through three LightUp overloads. One moves this object to a
 * board slot chosen by piece type and spawns the particle prefab there. Another spawns the prefab
 * above a transform and emits one burst of particles. The third traces a mesh outline on the
 * LineRenderer and starts a glow that Update fades in and out.
 */
using UnityEngine;

public class BoardPieceLight : MonoBehaviour {
	private LineRenderer line;
	public float minusFromPos;
	public float plusFromPos = .1f;
	public Transform BoardPieceLightParticlePrefab; 
	public Vector3 particleOffset = Vector3.zero;
	private Vector3 positionAdjustForPieceType;
	public Material lineMaterial;
	public float lineWidth;
	public float lineTime;
	public float glowtime;
	private float glowing;
	void Start() {
		// The LineRenderer is fetched here, so the mesh overload of LightUp needs Start to have
		// run first.
		line = gameObject.GetComponent<LineRenderer>();
	}
	public void LightUp (int _pieceType, Vector3 _pos) {
		// This must come first because it sets the slot offset added below; with minusFromPos 0
		// and plusFromPos .1 the light ends .9 below _pos.y.
		SetBoardPieceType(_pieceType);
		transform.position = new Vector3 (_pos.x , _pos.y - minusFromPos + plusFromPos - 1, _pos.z) + positionAdjustForPieceType;
		Instantiate(BoardPieceLightParticlePrefab,transform.position,Quaternion.identity);
	}
	public void LightUp(Transform trans) {
		float pixelSize = 2*Camera.mainCamera.orthographicSize/Screen.height; 
		transform.position = new Vector3(trans.position.x, trans.position.y + 5f, trans.position.z);
		GameObject thisLight = Instantiate(BoardPieceLightParticlePrefab,transform.position + particleOffset,Quaternion.identity).gameObject;
		if(thisLight == null ){
			Debug.Log("go is null");
		}
		if(thisLight.particleEmitter == null ){
			Debug.Log("go is null");
		}
		// Min and max size are both the slider key spacing, so every particle in the burst is the
		// same size.
		thisLight.particleEmitter.minSize = SliderSelector.sliderKeyDist;
		thisLight.particleEmitter.maxSize = SliderSelector.sliderKeyDist;
		thisLight.particleEmitter.Emit();
	}
	public void LightUp(Mesh _mesh, Transform trans) {
		Color colorstart = new Color(1f,1f,1f,0f); 
		// Two points per vertex plus two closing points: a 4-vertex mesh takes 10 positions, 0 to
		// 7 in the loop and 8 and 9 after it.
		line.SetVertexCount(_mesh.vertexCount*2 + 2);
		int c = 0;	//ticker for setting points
		int c2 = 0;	//ticker for setting points
		Vector3 vtemp = Vector3.zero;		//temp storage for vertices line points in the middle
		foreach (Vector3 _vec in _mesh.vertices) {
			line.SetPosition(c,_mesh.vertices[c2]);
			c++;
			if ( _mesh.vertexCount - 1 <= c2) {
				vtemp = (_mesh.vertices[c2] - _mesh.vertices[0]) * .1f	+ _mesh.vertices[0];
			}
			else {
				// The second point of each pair lies 10% of the way from the next vertex back
				// toward this one; the last vertex wraps to vertex 0.
				vtemp = (_mesh.vertices[c2] - _mesh.vertices[c2 + 1]) * .1f	+ _mesh.vertices[c2 + 1];
			}
			print(string.Format("{0}\n{1}",_mesh.vertices[c2],vtemp));
			line.SetPosition(c,  vtemp);
			c++;
			c2++;
		}
		// Closes the outline by repeating the first pair; this reads vertex 1, so the mesh needs
		// at least two vertices.
		line.SetPosition(c,_mesh.vertices[0]);
		vtemp = (_mesh.vertices[0] - _mesh.vertices[1]) * .1f	+ _mesh.vertices[1];
		line.SetPosition(c + 1,  vtemp);
		glowing = glowtime*2;
	}
	void Update() {
		if (glowing>0) {
			glowing-=Time.deltaTime*2;
			// glowing falls from 2*glowtime at twice real time, so the glow lasts glowtime
			// seconds; alpha is 0 at the start, 1 halfway and 0 at the end.
			float alpha = 1-Mathf.Abs((glowing/glowtime)-1);
			if (glowing<0) {
				alpha = 0;
				// Once the timer passes zero the outline is cleared and no colour is set that
				// frame.
				line.SetVertexCount(0);
				return;
			}
			Color color = new Color(1f,1f,1f,alpha); 
			line.SetColors(color,color);
		}
	}
	/// <summary>
	/// Maps types 0 to 8 row by row onto a 3x3 grid, 1.45 apart in x and 1.478 in z, with type 0 at
	/// negative x and z; any other value gets no offset.
	/// </summary>
	void SetBoardPieceType(int _pType) {
		switch (_pType)
		{
			case 0:
			{	//topleft
				positionAdjustForPieceType = new Vector3 (-1.45f, 0f, -1.478f); //ok
				break;
			}
			case 1:
			{	//topcenter
				positionAdjustForPieceType = new Vector3 (-0f, 0f, -1.478f); //ok
				break;
			}
			case 2:
			{	//topright
				positionAdjustForPieceType = new Vector3 (1.45f, 0f, -1.478f); //ok
				break;
			}
			case 3:
			{	//centerleft
				positionAdjustForPieceType = new Vector3 (-1.45f, 0f, 0f);  //ok
				break;
			}
			case 4:
			{	//center
				positionAdjustForPieceType = new Vector3 (0f, 0f, 0f); //ok
				break;
			}
			case 5:
			{	//CenterRight
				positionAdjustForPieceType = new Vector3 (1.45f, 0f, 0f);  //ok
				break;
			}
			case 6:
			{	//bottomleft
				positionAdjustForPieceType = new Vector3 (-1.45f, 0f, 1.478f);  //ok
				break;
			}
			case 7:
			{	//bottomcenter
				positionAdjustForPieceType = new Vector3 (0f, 0f, 1.478f);  //ok
				break;
			}
			case 8:
			{	//bottomright
				positionAdjustForPieceType = new Vector3 (1.45f, 0f, 1.478f);  //ok
				break;
			}
			default:
			{	//center
				positionAdjustForPieceType = new Vector3 (0f, 0f, 0f);
				break;
			}
		}
	}
}
