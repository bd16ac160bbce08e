/*
 * Starts a fresh game: it deletes the save through SaveState and loads nextLevel through the
 * LoadToBlack transition, either on release or, via EZSelect, after removing any EZAnimator
 * object.
 */
using UnityEngine;
using System.Collections;

public class ButtonNewGame : MonoBehaviour {

	public string nextLevel;
	public Transform transition;
	public Transform loadToBlack;
	public LoadToBlack ltb;
	
	
	void Start () 
	{
		// get transition screen prefabs and info
		loadToBlack = GameObject.Find("LoadToBlack").transform;
		ltb = loadToBlack.gameObject.GetComponent<LoadToBlack>();
	}
	
	IEnumerator ControlEnded (ControlsRegister _cr)
	{
		SaveState.DeleteSave();
		// Waiting on LoadScene here means the second DeleteSave runs only after that coroutine has
		// finished.
		yield return StartCoroutine (ltb.LoadScene (nextLevel));
		SaveState.DeleteSave();
		yield return 0;
	}
	
	IEnumerator ControlEnded2 ()
	{	
		//fixes repeating animations! (sort of)
		if(GameObject.Find("EZAnimator")!=null){
			Destroy(GameObject.Find("EZAnimator").gameObject);
		}
		SaveState.DeleteSave();
		yield return StartCoroutine (ltb.LoadScene (nextLevel));	
		SaveState.DeleteSave();
		yield return 0;
	}
	
	void EZSelect()
	{
		StartCoroutine (ControlEnded2());
	}
	
}
