/*
 * Handles the title screen, dispatching clicks and single touches by the name of the collider hit
 * under the assigned camera. Awake finds or creates the shared LoadToBlack object before any input
 * is handled. Update latches each press so ControlBegan runs once per press. Scene changes go
 * through ltb.LoadScene, and Continue and Play choose between resuming a save and starting over.
 */
using UnityEngine;

public class Title : MonoBehaviour {

	bool inputBusy = false;
	Vector3 firstPos;
	Vector3 secondPos;
	public LoadToBlack ltb;
	public GameObject LTBPrefab;
	public Transform loadToBlack;
	/// <summary>
	/// Rays are cast from this camera rather than from Camera.main, as the other menu scenes do.
	/// </summary>
	public Camera camera;

	bool mOpen = false;
	
	private void Awake(){
		GameObject temp = GameObject.Find("LoadToBlack");
		if(temp == null){
			loadToBlack = (Instantiate(LTBPrefab, Vector3.zero, Quaternion.identity) as GameObject).transform;
		}else{
			loadToBlack = temp.transform;
		}
		ltb = loadToBlack.gameObject.GetComponent<LoadToBlack>();
	}

	void Update () {
		if(inputBusy == false){
			if (Input.GetMouseButtonDown(0)){
				inputBusy = true;
				firstPos = Input.mousePosition;
				ControlBegan();
			}
			
			//touches[] is the array which contains all the touches each has a state property we are interested in.
			int fingerCount = Input.touchCount;
			
			if (inputBusy == false && fingerCount == 1){
				Touch touch = Input.touches[0];
				
				if (touch.phase == TouchPhase.Began){
					inputBusy = true;
					firstPos = touch.position;
					ControlBegan();
				}
			}
		}else{
			if (Input.GetMouseButtonUp(0)){
				inputBusy = false;
				secondPos = Input.mousePosition;
				ControlEnded();
			}
			
			//touches[] is the array which contains all the touches each has a state property we are interested in.
			int fingerCount = Input.touchCount;
			
			if (fingerCount == 1){
				Touch touch = Input.touches[0];
				
				if (touch.phase == TouchPhase.Ended){
					inputBusy = false;
					secondPos = touch.position;
					ControlEnded();
				}
			}
		}
	}
	
	void ControlBegan()
	{
		Ray ray = camera.ScreenPointToRay(new Vector3(firstPos.x, firstPos.y, 0));
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 100.0f)){ //arbitrary distance, since camera should never be that far from plane
			print (hit.collider.name);
			switch(hit.collider.name){
			case "Continue":
				// Continue works only when a save exists; otherwise it plays the clip at index 1.
				// The stored Selector picks music track 0, 1 or 2, the same mapping Chests uses
				// when a region is chosen, and any other value keeps the current music.
				if(SaveState.hasSaveState){
					ltb.PlayOneShot(ltb.oneShots[0]);
				string sel = PlayerPrefs.GetString("Selector");
				switch(sel){
				case "Asian":
					ltb.audio.Stop();
					ltb.music = ltb.tracks[0];
					break;
				case "Caribbean":
					ltb.audio.Stop();
					ltb.music = ltb.tracks[1];
					break;
				case "Mediterranean":
					ltb.audio.Stop();
					ltb.music = ltb.tracks[2];
					break;
				}
				
					StartCoroutine(ltb.LoadScene("New MainPuzzle"));
				}else{
					ltb.PlayOneShot(ltb.oneShots[1]);
				}
				break;
			// Play discards the save and loads the Chests scene for region selection.
			case "Play":
				ltb.PlayOneShot(ltb.oneShots[0]);
				SaveState.DeleteSave();
				StartCoroutine(ltb.LoadScene("Chests"));
				SaveState.DeleteSave();
				break;
			case "Quit":
				StartCoroutine(ltb.LoadScene("Quit"));
				break;
			case "Credits":
				ltb.PlayOneShot(ltb.oneShots[0]);
				StartCoroutine(ltb.LoadScene("Credits"));
				break;
			case "Settings":
				ltb.PlayOneShot(ltb.oneShots[0]);
				StartCoroutine(ltb.LoadScene("Settings"));
				break;
			case "Quatezo":
				ltb.PlayOneShot(ltb.oneShots[0]);
				Application.OpenURL(PlayerPrefs.GetString("QuatezoURL"));
				break;
			case "Story":
				ltb.PlayOneShot(ltb.oneShots[0]);
				Application.OpenURL(PlayerPrefs.GetString("StoryURL"));
				break;
			default:
				ltb.PlayOneShot(ltb.oneShots[1]);
				break;
			}
		}
		
	}

	void ControlEnded(){
	}
}
