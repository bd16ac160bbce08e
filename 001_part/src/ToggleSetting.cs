/*
 * Flips a boolean PlayerPrefs setting on each release and labels the button with the action the
 * next press would take.
 */
using UnityEngine;

public class ToggleSetting : MonoBehaviour 
{
	public GUIText guiText;
	public string settingName;
	
	private bool settingState;
	
	void Start () 
	{
		if(PlayerPrefs.HasKey(settingName) == false) {
			settingState = true;
		}
		
		settingState = PlayerPrefs.GetInt(settingName) == 1;
		// A stored 1 shows " Turn X Off", where X is settingName. A missing key reads as 0, so the
		// label offers "On".
		guiText.text = string.Format(" Turn {0} {1}", settingName, settingState ? "Off" : "On");
	}
	
	void ControlBegan(){
		
	}
	
	void ControlEnded () 
	{
		settingState = !settingState;
		PlayerPrefs.SetInt(settingName, settingState ? 1 : 0);
		guiText.text = string.Format(" Turn {0} {1}", settingName, settingState ? "Off" : "On");
		
	}
}
