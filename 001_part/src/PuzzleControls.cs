/*
 * Turns mouse clicks and single-finger touches into puzzle actions, but only while the game runs
 * at a time scale of 1. A press raycasts from the main camera: a hit on a piece or slider starts a
 * pick-up, and a hit on any other collider is treated as a menu or zoom control chosen by its
 * name. Scene changes and UI sounds go through a LoadToBlack object that Start finds by name or
 * creates from LTBPrefab. Escape opens and closes the in-game menu by moving MenuScreen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PuzzleControls : MonoBehaviour {
	public Transform movePlane;
	public bool inputBusy;
	public Vector2 firstPos;
	public Vector2 secondPos;
	public Transform MenuScreen;
	Ray ray;
	RaycastHit hit;
	Color pix;
	Piece pickedPiece;
	private bool mOpen;
	
	public FadeTransform preview;
	
	public GameObject LTBPrefab;
	public Transform loadToBlack;
	public LoadToBlack ltb;
	
	public static PuzzleControls instance;
	
	public ControlsRegister primaryCR;
	
	private bool showingPreview;
	
	static Dictionary<string, int> bo; // BoundingObjects layer
	/// <summary>
	/// Height handed to each picked piece through SetHighest; it grows by 0.001 per pick, so from 5
	/// the first pick gets 5.001 and the second 5.002, each above every earlier pick.
	/// </summary>
	float highestPiece = 5;

	void Update () {
		// Same open and close as the MenuOpen and Continue colliders: y 90 is the open position, y
		// 200 the closed one, and mOpen records which.
		if (Input.GetKeyUp(KeyCode.Escape)) { // For Menu...
			if (!mOpen) {
				ltb.PlayOneShot(ltb.oneShots[0]);
				MenuScreen.position = new Vector3(0, 90, 0);
				mOpen = true;
			} else {
				ltb.PlayOneShot(ltb.oneShots[1]);
				MenuScreen.position = new Vector3(0, 200, 0);
				mOpen = false;
			}
		}
		
		// At any other time scale inputBusy is cleared, so a press held while the scale changes is
		// dropped rather than ended.
		if (Time.timeScale == 1.0f) {
			if (!inputBusy){
				if (Input.GetMouseButtonDown(0)){
					firstPos = Input.mousePosition;
					inputBusy = true;
					ControlBegan();
				}
				int touches = Input.touchCount;
				if (!inputBusy && touches > 0 && touches < 2){ // For mobile, unless the mouse path took the tap
					foreach (Touch t in Input.touches){
						if (t.phase == TouchPhase.Began){
							inputBusy = true;
							firstPos = t.position;
							ControlBegan();
						}
					}
				}
			}
			else if (inputBusy){
				if (Input.GetMouseButtonUp(0)){
					inputBusy = false;
					secondPos = Input.mousePosition;
					ControlEnded();
				}
				int touches = Input.touchCount;
				if (inputBusy && touches > 0 && touches < 2){
					foreach (Touch t in Input.touches){
						if (t.phase == TouchPhase.Ended){
							inputBusy = false;
							secondPos = t.position;
							ControlEnded();
						}
					}
				}
			}
		}
		else{
			inputBusy = false;
		}
	}
	
	void ControlBegan(){
		ray = Camera.main.ScreenPointToRay(new Vector3(firstPos.x, firstPos.y, 0.0f));
		if (Physics.Raycast(ray, out hit)){
			Debug.Log("ray sent, hit: " + hit.transform.gameObject.tag);
			Debug.Log("ray sent, hit: " + hit.transform.gameObject.name);
			if ((hit.transform.gameObject.tag == "Piece" 
				|| hit.transform.gameObject.tag == "PieceInSlider")
				&& !showingPreview) // don't select a piece while viewing zoomed image
			{
				// Layer 0 lets rays hit movePlane while a piece is carried; ControlEnded puts it
				// back on layer 2, Unity's Ignore Raycast layer, so later presses reach the
				// pieces.
				movePlane.gameObject.layer = 0;
				highestPiece = highestPiece + 0.001f;
				// The Piece component is enabled before SetHighest and PickUp arrive; PickUp gets
				// the world point the ray struck.
				pickedPiece = hit.transform.gameObject.GetComponent<Piece>();
				pickedPiece.enabled = true;
				hit.transform.gameObject.SendMessage("SetHighest", highestPiece);
				hit.transform.gameObject.SendMessage("PickUp", hit.point);
			}
			else if (hit.transform.gameObject.tag == "Slider" && !showingPreview){
				hit.transform.gameObject.SendMessage("PickUp", hit.point);
			} else if (hit.transform.gameObject.tag == "Pause") {
				// do nothing
			} else { // UI
				// Reached by any hit not tagged Piece, PieceInSlider, Slider or Pause, and also by
				// pieces and sliders while the preview shows; names not listed below do nothing.
				string h = hit.collider.name;
				string url = string.Empty;
				switch (h) {
				case "MenuOpen":
					ltb.PlayOneShot(ltb.oneShots[0]);
					MenuScreen.position = new Vector3(0, 90, 0);
					mOpen = true;
					break;
				case "Continue":
					ltb.PlayOneShot(ltb.oneShots[1]);
					MenuScreen.position = new Vector3(0, 200, 0);
					mOpen = false;
					break;
				case "Quit":
					ltb.PlayOneShot(ltb.oneShots[0]);
					StartCoroutine(ltb.LoadScene("Quit"));
					break;
				case "Story":
					ltb.PlayOneShot(ltb.oneShots[0]);
					url = PlayerPrefs.GetString("StoryURL");
					Application.OpenURL(url);
					break;
				case "Quatezo":
					ltb.PlayOneShot(ltb.oneShots[0]);
					url = PlayerPrefs.GetString("QuatezoURL");
					Application.OpenURL(url);
					break;
				case "MainMenu":
					ltb.PlayOneShot(ltb.oneShots[0]);
					StartCoroutine(ltb.LoadScene("Title"));
					break;
				case "Restart":
					ltb.PlayOneShot(ltb.oneShots[0]);
					// Marks the puzzle finished and deletes the save before reloading the puzzle
					// scene.
					PuzzleProgress.bfinished = true;
					SaveState.DeleteSave();
					StartCoroutine(ltb.LoadScene("New MainPuzzle"));
					break;
				case "Finished":
					ltb.PlayOneShot(ltb.oneShots[0]);
					// Leaves for Selection only when PuzzleProgress.bfinished is set; otherwise
					// just the sound plays.
					if (PuzzleProgress.bfinished) {
						StartCoroutine(ltb.LoadScene("Selection"));
					}
					break;
				case "ZoomOn":
					ltb.PlayOneShot(ltb.oneShots[2]);
					showingPreview = true; // preview on
					preview.AppearInstant();
					// Renaming the collider makes one control toggle: the next press on it matches
					// ZoomOff and hides the preview again.
					hit.collider.name = "ZoomOff";
					break;
				case "ZoomOff":
					ltb.PlayOneShot(ltb.oneShots[1]);
					showingPreview = false; // preview off
					preview.DisappearInstant();
					hit.collider.name = "ZoomOn";
					break;
				default:
					break;
				}
			}
		}
	}
	
	IEnumerator Restart() {
		PuzzleProgress.bfinished = true;
		SaveState.DeleteSave();
		yield return StartCoroutine(ltb.LoadScene("New MainPuzzle"));
		// AFTER changing scene, delete saved progress
		SaveState.DeleteSave();
	}
	
	void Start () {
		// Static reference to the most recently started instance.
		instance = this;
		// Reuses a scene object named LoadToBlack when present, else instantiates LTBPrefab; ltb
		// is then read from its LoadToBlack component.
		GameObject go = GameObject.Find("LoadToBlack");
		if (go == null){
			loadToBlack = (Instantiate(LTBPrefab, Vector3.zero, Quaternion.identity) as GameObject).transform;
		}
		else{
			loadToBlack = go.transform;
		}
		
		ltb = loadToBlack.gameObject.GetComponent<LoadToBlack>();
	}
	
	void ControlEnded(){
		// Runs on every release, so movePlane returns to layer 2 whether or not a piece was
		// picked.
		movePlane.gameObject.layer = 2;
	}
}
