/*
 * Stores xPieces and yPieces in PlayerPrefs as the puzzle size, which ButtonSelectPuzzle later
 * uses in its image path, then loads nextLevel through ltb.
 */
using UnityEngine;
using System.Collections;

public class SetPuzzleSize : MonoBehaviour {
	
	public Transform transition;
	
	public string nextLevel;
	
	public int xPieces;
	public int yPieces;
	
	public Transform loadToBlack;
	/// <summary>
	/// Start does not look this up, so it must be assigned on the object before a release.
	/// </summary>
	public LoadToBlack ltb;
	
	void Start () {
	}

	void ControlBegan () {
	}

	void ControlEnded () {
		StartCoroutine (Set ());
		
	}
	
	IEnumerator Set () {
		PlayerPrefs.SetInt ("SetPuzzleSizeX", xPieces);
		PlayerPrefs.SetInt ("SetPuzzleSizeY", yPieces);
		StartCoroutine (ltb.LoadScene (nextLevel));
		yield return 0; 
	}
}
