/*
 * Toggles the saved isCheating flag between 0 and 1 on each button release, keeps the label and
 * status text in step with it, and reloads the current scene so other scripts read the new flag.
 */
using UnityEngine;

public class ButtonCheat : MonoBehaviour {
	
	public GUIText cheatText;
	public GUIText cheatStatus;
	
	// Use this for initialization
	void Start () {
		// Values other than 0 or 1 match neither branch, so both texts keep what the editor gave
		// them.
		if(PlayerPrefs.GetInt("isCheating")==0){
			cheatText.text="Cheat";
			cheatStatus.text="Cheating Off. Using player's progress.";
		}else if(PlayerPrefs.GetInt("isCheating")==1){
			cheatText.text="Uncheat";
			cheatStatus.text="Cheating On. All puzzles unlocked.";
		
		}
	}
	
	void ControlEnded(ControlsRegister _cr)
	{
		if(PlayerPrefs.GetInt("isCheating")==0){
			PlayerPrefs.SetInt("isCheating",1);
			cheatText.text="Uncheat";
			cheatStatus.text="Cheating On. All puzzles unlocked.";
			Application.LoadLevel(Application.loadedLevelName);
		}else if(PlayerPrefs.GetInt("isCheating")==1){
			PlayerPrefs.SetInt("isCheating",0);
			cheatText.text="Cheat";
			cheatStatus.text="Cheating Off. Using player's progress.";
			Application.LoadLevel(Application.loadedLevelName);		
		}
	}
}
