/*
 * Quit button: a ControlsRegister release and an EZSelect call both load the scene named "Quit"
 * through the LoadToBlack transition found in Start.
 */
using UnityEngine;
using System.Collections;

public class ButtonQuit : MonoBehaviour {
	
	public Transform transition;
	public Transform loadToBlack;
	public LoadToBlack ltb;
	
	void Start () {
		// get transition screen prefabs and info
		loadToBlack = GameObject.Find("LoadToBlack").transform;
		ltb = loadToBlack.gameObject.GetComponent<LoadToBlack>();
		
	}
	
	IEnumerator ControlEnded (ControlsRegister _cr)
	{
		StartCoroutine (ltb.LoadScene ("Quit"));
		yield return null;
	}

	
	void EZSelect()
	{
		StartCoroutine (Activate ());	
		
	}
	
	IEnumerator Activate(){
		StartCoroutine (ltb.LoadScene ("Quit"));
		yield return null;
	}	
}
