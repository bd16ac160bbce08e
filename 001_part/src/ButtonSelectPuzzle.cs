/*
 * Puzzle picker button. On release or EZSelect it loads the chosen puzzle's full image into both
 * materials and records the choice in PlayerPrefs. It then loads nextLevel through the LoadToBlack
 * transition.
 */
using UnityEngine;
using System.Collections;

public class ButtonSelectPuzzle : MonoBehaviour {

	public string nextLevel;
	public Material matF;
	public Material matE;
	public Transform transition;
	public Transform loadToBlack;
	public LoadToBlack ltb;
	public string puzzleName;
	
	void Start () 
	{
		// get transition screen prefabs and info
		loadToBlack = GameObject.Find("LoadToBlack").transform;
		ltb = loadToBlack.gameObject.GetComponent<LoadToBlack>();
	}
	
	void EZSelect()
	{
		StartCoroutine (ControlEnded2());		
	}
	
	IEnumerator ControlEnded (ControlsRegister _cr)
	{
		// Runs before the scene load so the next scene can read CurrentImage and Level.
		LoadSelection();
		StartCoroutine (ltb.LoadScene (nextLevel));
		yield return 0;
	}
	
	IEnumerator ControlEnded2 ()
	{
		//fixes repeating animations!
		if(GameObject.Find("EZAnimator")!=null){
			Destroy(GameObject.Find("EZAnimator").gameObject);
		}
		LoadSelection();
		StartCoroutine (ltb.LoadScene (nextLevel));	
		yield return 0;
	}
	
	void LoadSelection(){
		// For example, Platform "HD " with sizes 4 and 3 and puzzleName "Koi" gives
		// "HD/4x3/Koi/full"; trailing spaces in Platform are trimmed. The sizes are the ones
		// SetPuzzleSize stores.
		string newName = string.Format("{0}/{1}x{2}/{3}/full",
			PlayerPrefs.GetString("Platform").TrimEnd(' '),
			PlayerPrefs.GetInt("SetPuzzleSizeX"),
			PlayerPrefs.GetInt("SetPuzzleSizeY"),
			puzzleName);
		// A missing resource loads as null, which leaves both materials without a texture.
		matE.mainTexture = Resources.Load(newName) as Texture2D;
		matF.mainTexture = Resources.Load(newName) as Texture2D;
		Debug.LogWarning("'"+gameObject.name+"' Setting CurrentImage to '"+puzzleName+"'");
		PlayerPrefs.SetString ("CurrentImage", puzzleName);
		// Stores the GameObject's own name, not puzzleName.
		PlayerPrefs.SetString ("Level", this.name);
	}
}
