/*
 * Shows the title texture with or without a continue option, chosen by SaveState.hasSaveState. The
 * choice is made in both Awake and Start, and the later Start result is the one that stays.
 */
using UnityEngine;

public class titlescreenselector : MonoBehaviour {

	public Texture2D withContinue;
	public Texture2D withOutContinue;
	// Use this for initialization
	void Start () {
			if(SaveState.hasSaveState){
			renderer.material.mainTexture = withContinue;}
			else{
			renderer.material.mainTexture = withOutContinue;
			}
	}
	
	void Awake () {
		if(SaveState.hasSaveState){
			renderer.material.mainTexture = withContinue;}
			else{
			renderer.material.mainTexture = withOutContinue;
			}
	}
}
