using UnityEngine;
using System.Collections;

public class TimedLoadLevel : MonoBehaviour {
	
	public string nextLevel;
	public Transform transition;
	
	public float timeUntilLoad;
	
	public Transform loadToBlack;
	public LoadToBlack ltb;
	
	void Start () 
	{
		// get transition screen prefabs and info
		loadToBlack = GameObject.Find("LoadToBlack").transform;
		ltb = loadToBlack.gameObject.GetComponent<LoadToBlack>();
	}
	
	void Update(){
		// Fires once after the delay; the load goes on while this script is disabled.
		if(Time.timeSinceLevelLoad >= timeUntilLoad){
			EZSelect();
			enabled = false;
		}
	}
	
	IEnumerator ControlEnded (ControlsRegister _cr)
	{
		StartCoroutine (ltb.LoadScene (nextLevel));
		yield return 0;
	}

	void EZSelect()
	{
		StartCoroutine (Activate());		
	}
	
	IEnumerator Activate(){
		StartCoroutine (ltb.LoadScene (nextLevel));	
		yield return 0;
	}
	
}
