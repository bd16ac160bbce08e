/*
 * Loads nextLevel through the LoadToBlack transition. It answers releases from either
 * ControlsRegister or ControlsRegisterPaused, with one ControlEnded overload per sender type.
 */
using UnityEngine;
using System.Collections;

public class ButtonLoadLevelPaused : MonoBehaviour {

	public string nextLevel;
	public GameObject LTBPrefab;
	public Transform transition;
	public Transform loadToBlack;
	public LoadToBlack ltb;
	
	
	void Start () 
	{
		// get transition screen prefabs and info
		GameObject go = GameObject.Find("LoadToBlack");
		// If the scene has no LoadToBlack object, one is made from LTBPrefab at the origin, so the
		// button also works in scenes without it.
		if(go==null)
			loadToBlack = ((GameObject)Instantiate (LTBPrefab, new Vector3(0,0,0),Quaternion.identity)).transform;
		else
			loadToBlack = go.transform;
		ltb = loadToBlack.gameObject.GetComponent<LoadToBlack>();
	}
	
	//for pause buttons
	IEnumerator ControlEnded(ControlsRegisterPaused _crp)
	{
		StartCoroutine (ltb.LoadScene (nextLevel));
		yield return 0;
	}
	
	IEnumerator ControlEnded (ControlsRegister _cr)
	{
		StartCoroutine (ltb.LoadScene (nextLevel));
		yield return 0;
	}
	
}
