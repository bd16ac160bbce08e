/*
 * Continue button for a saved game. It is shown only when SaveState reports a save, and a press
 * then loads nextLevel through the scene's LoadToBlack transition. The ControlsRegister path first
 * plays a sound and picks the music track from the stored Selector value. The EZSelect path
 * removes any EZAnimator object instead.
 */
using UnityEngine;
using System.Collections;

public class ButtonContinue : MonoBehaviour {

	public string nextLevel;
	public Transform transition;
	public Transform loadToBlack;
	public LoadToBlack ltb;
	
	
	void Start () 
	{
		// get transition screen prefabs and info
		loadToBlack = GameObject.Find("LoadToBlack").transform;
		// Start needs an object named LoadToBlack already in the scene; this script never creates
		// one.
		ltb = loadToBlack.gameObject.GetComponent<LoadToBlack>();
		
		if(SaveState.hasSaveState){
			guiTexture.enabled=true;
		}else{
			guiTexture.enabled=false;
		}
	}
	
	IEnumerator ControlEnded (ControlsRegister _cr)
	{
		if(SaveState.hasSaveState){
			string chest = PlayerPrefs.GetString("Selector");
			switch(chest){
			// Selector values other than these three skip the sound and leave the current music
			// playing.
			case "Asian":
				ltb.PlayOneShot(ltb.oneShots[9]);
				ltb.audio.Stop();
				ltb.music = ltb.tracks[0];
				break;
			case "Caribbean":
				ltb.PlayOneShot(ltb.oneShots[9]);
				ltb.audio.Stop();
				ltb.music = ltb.tracks[1];
				break;
			case "Mediterranean":
				ltb.PlayOneShot(ltb.oneShots[9]);
				ltb.audio.Stop();
				ltb.music = ltb.tracks[2];
				break;			
			}			
			StartCoroutine (ltb.LoadScene (nextLevel));
		}
		yield return null;
	}
	
	IEnumerator ControlEnded2 ()
	{	
		if(SaveState.hasSaveState){
			//fixes repeating animations! (sort of)
			if(GameObject.Find("EZAnimator")!=null){
				Destroy(GameObject.Find("EZAnimator").gameObject);
			}
			StartCoroutine (ltb.LoadScene (nextLevel));	
		}
		yield return null;
	}
	
	void EZSelect()
	{
		StartCoroutine (ControlEnded2());
	}
	
}
