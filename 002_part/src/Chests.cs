/*
 * Drives a menu scene from clicks, single touches and the Escape key. Awake finds or creates the
 * shared LoadToBlack object, whose clips, music tracks and scene loading every handler uses, so it
 * has to be set before any input arrives. Update latches a press in inputBusy and hands it to
 * ControlBegan, which raycasts from the press point and acts on the name of the collider hit. The
 * slide-out menu is opened by moving it to y 40 and closed by moving it to y 80, with mOpen
 * tracking which.
 */
using UnityEngine;

public class Chests : MonoBehaviour {

	/// <summary>
	/// Set while a press is in progress so a held button or finger triggers ControlBegan once; it
	/// is cleared only by mouse-up or the single touch ending.
	/// </summary>
	bool inputBusy = false;
	Vector3 firstPos;
	Vector3 secondPos;
	public Transform menu;
	public LoadToBlack ltb;
	public GameObject LTBPrefab;
	public Transform loadToBlack;

	bool mOpen = false;

	/// <summary>
	/// Reuses a LoadToBlack object already in the scene if one exists, otherwise instantiates the
	/// prefab; ltb is then taken from whichever was chosen.
	/// </summary>
	private void Awake(){
		GameObject temp = GameObject.Find("LoadToBlack");
		if(temp == null){
			loadToBlack = (Instantiate(LTBPrefab, Vector3.zero, Quaternion.identity) as GameObject).transform;
		}else{
			loadToBlack = temp.transform;
		}
		ltb = loadToBlack.gameObject.GetComponent<LoadToBlack>();
	}
	
	// Update is called once per frame
	void Update () {
		// Escape toggles between the same two menu positions that the MenuOpen and MenuClose
		// colliders set, so keyboard and click stay in step through mOpen.
		if(Input.GetKeyUp(KeyCode.Escape)){
			if(!mOpen){
				ltb.PlayOneShot(ltb.oneShots[0]);
				menu.position = new Vector3(
					menu.position.x,
					40.0f,
					menu.position.z);
				mOpen = true;
			}else{
				ltb.PlayOneShot(ltb.oneShots[1]);
				menu.position = new Vector3(
					menu.position.x,
					80.0f,
					menu.position.z);
				mOpen = false;
			}
		}

		if(inputBusy == false){
			if (Input.GetMouseButtonDown(0)){
				inputBusy = true;
				firstPos = Input.mousePosition;
				ControlBegan();
			}
			
			//touches[] is the array which contains all the touches each has a state property we are interested in.
			int fingerCount = Input.touchCount;
			
			// Touch is considered only when the mouse did not already start a press this frame,
			// and only with exactly one finger down.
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
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(firstPos.x, firstPos.y, 0));
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 100.0f)){ //arbitrary distance, since camera should never be that far from plane
			print (hit.collider.name);
			// Region names stop the current music, pick track 0, 1 or 2 and store the choice under
			// Selector, which Title's Continue reads back to pick the same track.
			switch(hit.collider.name){
			case "Asian":
				ltb.PlayOneShot(ltb.oneShots[9]);
				ltb.audio.Stop();
				ltb.music = ltb.tracks[0];
				PlayerPrefs.SetString("Selector", "Asian");
				StartCoroutine(ltb.LoadScene("Selection"));
				break;
			case "Caribbean":
				ltb.PlayOneShot(ltb.oneShots[9]);
				ltb.audio.Stop();
				ltb.music = ltb.tracks[1];
				PlayerPrefs.SetString("Selector", "Caribbean");
				StartCoroutine(ltb.LoadScene("Selection"));
				break;
			case "Mediterranean":
				ltb.PlayOneShot(ltb.oneShots[9]);
				ltb.audio.Stop();
				ltb.music = ltb.tracks[2];
				PlayerPrefs.SetString("Selector", "Mediterranean");
				StartCoroutine(ltb.LoadScene("Selection"));
				break;
			case "MenuOpen":
				ltb.PlayOneShot(ltb.oneShots[0]);
				menu.position = new Vector3(
					menu.position.x,
					40.0f,
					menu.position.z);
				mOpen = true;
				break;
			case "MenuClose":
				ltb.PlayOneShot(ltb.oneShots[8]);
				menu.position = new Vector3(
					menu.position.x,
					80.0f,
					menu.position.z);
				mOpen = false;
				break;
			case "Back":
				ltb.PlayOneShot(ltb.oneShots[0]);
				StartCoroutine(ltb.LoadScene("Title"));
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
