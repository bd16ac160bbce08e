/*
 * One of a pair of option buttons that share settingName. Pressing one stores its ThisState as 1
 * or 0, shows its selected texture, makes the other button show unselected, then calls
 * ltb.Restart.
 */
using UnityEngine;

public class SetSetting : MonoBehaviour 
{
	public string settingName;
	
	private bool settingState;
	
	public SetSetting other;
	public bool ThisState;
	public GUITexture thisGuiTexture;
	[System.Serializable]
	public class Button {
		public string name;
		public Texture2D texture;
	}
	/// <summary>
	/// Index 0 holds the unselected look and index 1 the selected one.
	/// </summary>
	public Button[] buttons = new Button[2];
	
	public LoadToBlack ltb;
	
	public GameObject LTBPrefab;
	public Transform loadToBlack;
	
	void Start () {
		GameObject go = GameObject.Find("LoadToBlack");
		if(go==null)
			loadToBlack = ((GameObject)Instantiate (LTBPrefab, Vector3.zero,Quaternion.identity)).transform;
		else
			loadToBlack = go.transform;
		ltb = loadToBlack.gameObject.GetComponent<LoadToBlack>();
		
		if(PlayerPrefs.HasKey(settingName) == false) {
			settingState = true;
		}
		
		// A missing key reads as 0, so settingState becomes false.
		settingState = PlayerPrefs.GetInt(settingName) == 1;
		// buttons[1] is shown when the stored state equals ThisState. For example, with ThisState
		// false and no key saved, index 1 is used.
		thisGuiTexture.texture = buttons[settingState == ThisState ? 1 : 0].texture;
	}
	
	void ControlBegan(){
		
	}
	
	void ControlEnded () {
		
		settingState = ThisState;
		PlayerPrefs.SetInt(settingName, settingState ? 1 : 0);
		thisGuiTexture.texture = buttons[settingState == ThisState ? 1 : 0].texture;
		other.ControlEndedOther();
		
		ltb.Restart();

	}
	
	void ControlEndedOther () {
		// Sets the opposite of this button's ThisState, so the index below is always 0.
		settingState = !ThisState;
		thisGuiTexture.texture = buttons[settingState == ThisState ? 1 : 0].texture;
	}
	
}
