/*
 * Loads nextLevel through the LoadToBlack transition. This happens either on a ControlsRegister
 * release or on EZSelect, which first removes any EZAnimator object.
 */
using UnityEngine;
using System.Collections;

public class ButtonLoadLevel : MonoBehaviour {

	public string nextLevel;
	public Transform transition;
	public Transform loadToBlack;
	public LoadToBlack ltb;
	
	/// <summary>
	/// Needs an object named LoadToBlack already in the scene; unlike ButtonLoadLevelPaused, it
	/// never creates one.
	/// </summary>
	void Start () 
	{
		// get transition screen prefabs and info
		loadToBlack = GameObject.Find("LoadToBlack").transform;
		ltb = loadToBlack.gameObject.GetComponent<LoadToBlack>();
	}
	
	IEnumerator ControlEnded (ControlsRegister _cr)
	{
		StartCoroutine (ltb.LoadScene (nextLevel));
		yield return 0;
	}
	
	IEnumerator ControlEnded2 ()
	{	
		//fixes repeating animations! (sort of)
		if(GameObject.Find("EZAnimator")!=null){
			Destroy(GameObject.Find("EZAnimator").gameObject);
		}
		StartCoroutine (ltb.LoadScene (nextLevel));	
		yield return 0;
	}
	
	void EZSelect()
	{
		StartCoroutine (ControlEnded2());
	}
	
}
