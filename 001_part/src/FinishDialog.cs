/*
 * Waits until Finished runs, then shows itself and tracks one press of the mouse or a single
 * finger, storing where it went down and where it came up. If both points fall on pauseButton,
 * Activate loads nextLevel through the LoadToBlack object that Start finds by name or creates from
 * LTBPrefab.
 */
using UnityEngine;
using System.Collections;

public class FinishDialog : MonoBehaviour {
	
	public Transform childText;
	public string nextLevel;
	public float controlWait = 0.1f;
	public bool controlEndedOn = true;
	public bool registerButtonsEnded = true;

	public Transform transition;
	public GUITexture pauseButton;
	public bool inputBusy;
	public Vector3 firstPos;
	public Vector3 currentPos;
	bool activeControls = false;
	float nextControl = 0;
	
	public GameObject LTBPrefab;
	public Transform loadToBlack;
	public LoadToBlack ltb;
	

	void Start(){
		// Reuses a scene object named LoadToBlack when one exists, else instantiates LTBPrefab;
		// either way ltb is read from its LoadToBlack component.
		GameObject go = GameObject.Find("LoadToBlack");
		if (go == null){
			loadToBlack = (Instantiate(LTBPrefab, Vector3.zero, Quaternion.identity) as GameObject).transform;
		}
		else{
			loadToBlack = go.transform;
		}
		
		ltb = loadToBlack.gameObject.GetComponent<LoadToBlack>();
	}
	
	void Update () {
		if (activeControls) {
			if (!inputBusy && nextControl >= Time.time){
				
				if (Application.platform != RuntimePlatform.IPhonePlayer){
					if (Input.GetMouseButtonDown(0)){
						firstPos = Input.mousePosition;
						inputBusy = true;
					}
				}
				
				int touches = Input.touchCount;
				if (touches > 0 && touches < 2){
					for (int i=0; i < Input.touches.Length; i++){
						if (Input.touches[i].phase == TouchPhase.Began){
							inputBusy = true;
							firstPos = Input.touches[i].position;
						}
					}
				}
			}
			else if (controlEndedOn){
				if (Application.platform != RuntimePlatform.IPhonePlayer){
					if (Input.GetMouseButtonUp(0)){
						inputBusy = false;
						currentPos = Input.mousePosition;
						ControlEnded();
					}
				}
				int touches = Input.touchCount;
				if (touches > 0 && touches < 2){
					for (int i=0; i < Input.touches.Length; i++){
						if (Input.touches[i].phase == TouchPhase.Ended){
							inputBusy = false;
							currentPos = Input.touches[i].position;
							ControlEnded();
						}
					}
				}
			}
			nextControl = Time.time + controlWait;
		}
	}
	
	void ControlBegan(){

	}
	
	void ControlEnded(){
		if (registerButtonsEnded){
			if (pauseButton != null){
				// A press counts only if it starts and ends on the button, so pressing on it and
				// releasing beside it loads nothing.
				if (pauseButton.HitTest(firstPos, Camera.main) && pauseButton.HitTest(currentPos, Camera.main)){
					StartCoroutine(Activate());
				}
			}
		}
	}
	
	/// <summary>
	/// Until this runs, activeControls is false and Update ignores all input.
	/// </summary>
	void Finished(){
		transform.SendMessage("Appear");
		activeControls = true;
	}
	
	IEnumerator Activate(){
		StartCoroutine( ltb.LoadScene(nextLevel));
		yield return 0;
	}
}
