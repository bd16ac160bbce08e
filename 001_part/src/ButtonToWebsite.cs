using UnityEngine;

public class ButtonToWebsite : MonoBehaviour {
	
	public string website;
	
	void ControlEnded (ControlsRegister _cr)
	{
		// Buttons named "Story" and "Quatezo" take their URL from prefs. Any other name opens the
		// serialized website field.
		if(this.name=="Story"){
			website = PlayerPrefs.GetString("StoryURL");
		}
		if(this.name=="Quatezo"){
			website = PlayerPrefs.GetString("QuatezoURL");
		}
		Application.OpenURL(website);
	}
	

}
