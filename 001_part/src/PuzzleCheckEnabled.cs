/*
 * Enables this object's UIButton, or its UIListItem if there is no UIButton, only when the
 * PlayerPrefs entry named after the object reads "available" or "completed". ActivateThis enables
 * it regardless of that entry.
 */
using UnityEngine;

public class PuzzleCheckEnabled : MonoBehaviour {

	private UIButton btn;
	private UIListItem itm;
	// Use this for initialization
	void Start () {
		string puzzleState = PlayerPrefs.GetString(this.gameObject.name);
		
		btn = this.gameObject.GetComponent("UIButton") as  UIButton;
		itm = this.gameObject.GetComponent("UIListItem") as  UIListItem;
		// A missing key reads as empty, so the control is disabled; the object must carry one of
		// the two components.
		if(puzzleState.Equals("available")||puzzleState.Equals("completed")){
			if(btn!=null){
				btn.controlIsEnabled = true;
			}else{
				itm.controlIsEnabled = true;
			}
		}else{
			if(btn!=null){
				btn.controlIsEnabled = false;
			}else{
				itm.controlIsEnabled = false;
			}
		}
	}
	
	public void ActivateThis()
	{
		if(btn!=null){
			btn.controlIsEnabled = true;
		}else{
			itm.controlIsEnabled = true;
		}
		Debug.Log("active now");
		
	}
}
