using UnityEngine;
using System.Collections;

/// <summary>
/// Opens the panel that matches the stored category before the base panel manager starts.
/// </summary>
public class SelectionPanelManager : UIPanelManager
{
	public new IEnumerator Start(){
		//figure out selection
		string selection = PlayerPrefs.GetString("Selector");
		UIPanel[] panels = gameObject.GetComponentsInChildren<UIPanel>();
		if(panels.Length==0)
			Debug.LogError("WHERE THE FUCK ARE THE PANELS?!?");
		// Category names map to panel object names. Any unmapped value is searched for as a panel
		// name as it stands; with no match the last panel is taken.
		switch(selection){
			case "Asian":
				selection = "Panel A";
				break;
			case "Caribbean":
				selection = "Panel B";
				break;
			case "Mediterranean":
				selection = "Panel C";
				break;
		}

		
		int index = 0;
		if(string.IsNullOrEmpty(selection))
		{ Debug.LogError("No Catagory Selected!!!!");}
		else{
			Debug.LogWarning("Checking '"+selection+"' against '"+panels[index].name+"'");
			while(index<panels.Length-1 && panels[index].name!=selection){
				index++;
				Debug.LogWarning("Checking '"+selection+"' against '"+panels[index].name+"'");
			}
		}
		Debug.LogWarning("Selecting '"+selection+"'");
		// initialPanel must be set before base.Start runs, since the base starts from it.
		initialPanel = panels[index];
		
		yield return StartCoroutine(base.Start());
		
		// Panels 0 and 1 are brought in first, then the chosen one, which is left showing last. At
		// least 2 child panels are assumed.
		BringIn(panels[0], MENU_DIRECTION.Forwards);
		BringIn(panels[1], MENU_DIRECTION.Forwards);
		BringIn(initialPanel, MENU_DIRECTION.Forwards);
		
	}
	
	void Update()
    {
	}
}
