using UnityEngine;

/// <summary>
/// Pause-menu input handler; it runs only while activeControls is true, between PauseGame and
/// UnpauseGame, and hands the unpause back to the ControlsRegister that paused it.
/// </summary>
public class ControlsRegisterPaused : MonoBehaviour {
	public GUITexture resumeButton;
	public GUITexture[] buttons;
	public string[] transformTags;
	public GUIText[] texts;
	ControlsRegister cr;
	public GUITexture shroud;
	public GameObject PauseMenu;
	public float controlWait = 0.1f;
	public bool controlEndedOn = true;
	public bool controlBeganOn = false;
	public bool registerButtonsBegan = false;
	public bool registerButtonsEnded = true;
	public bool registerTransformsBegan = false;
	public bool registerTransformsEnded = false;
	bool inputBusy;
	public Vector3 firstPos;
	public Vector3 currentPos;
	Ray ray;
	RaycastHit hit;
	public GUITexture lastclicked;
	bool activeControls = false;
	float nextControl = 0;
	
	void Update () {
		if (activeControls) {
			// Input is read only while nextControl is at least Time.time, and nextControl is reset
			// to Time.time + controlWait every active frame, so this branch runs on every frame
			// after the first.
			if (!inputBusy && nextControl >= Time.time){
				
				// The mouse path is skipped on iPhone, where touches are polled below and would
				// otherwise fire twice.
				if (Application.platform != RuntimePlatform.IPhonePlayer){
					if (Input.GetMouseButtonDown(0)){
						firstPos = Input.mousePosition;
						inputBusy = true;
						if (controlBeganOn)
							ControlBegan();
					}
				}
				
				int touches = Input.touchCount;
				// Exactly one touch is accepted; two or more fingers are ignored so a pinch never
				// starts or ends a press.
				if (touches > 0 && touches < 2){
					for (int i=0; i < Input.touches.Length; i++){
						if (Input.touches[i].phase == TouchPhase.Began){
							inputBusy = true;
							firstPos = Input.touches[i].position;
							if (controlBeganOn)
								ControlBegan();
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
			// Set on every active frame whether or not input happened.
			nextControl = Time.time + controlWait;
		}
	}
	
	// Check begin input hit on GUI elements.
	// Adjust control flow depending on results.
	
	void ControlBegan(){
		if (registerButtonsBegan){
			foreach(GUITexture b in buttons){
				if (b.HitTest(firstPos, Camera.main)){
					b.SendMessage("ControlBegan", this);
					// The first button hit consumes the press, so overlapping buttons behind it
					// get nothing.
					return;
				}
			}
		}
		if (registerTransformsBegan){
			ray = Camera.main.ScreenPointToRay(new Vector3(firstPos.x, firstPos.y, 0.0f));
			if (Physics.Raycast(ray, out hit)){
				foreach(string t in transformTags) {
					if (string.Equals(t, hit.transform.gameObject.tag)){
						hit.transform.gameObject.SendMessage("ControlBegan", this);
					}
				}
			}
		}
	}
	
	// Check end input hit on GUI elements.
	// Adjust control flow depending on results.
	
	void ControlEnded(){
		if (registerButtonsEnded){
			if (resumeButton != null){
				// A press counts only if both where it started and where it ended land on the
				// button, so dragging off it cancels the click.
				if (resumeButton.HitTest(firstPos, Camera.main) && resumeButton.HitTest(currentPos, Camera.main)){
					UnpauseGame();
					return;
				}
			}
			foreach(GUITexture b in buttons){
				if (b.HitTest(firstPos, Camera.main) && b.HitTest(currentPos, Camera.main)){
					b.SendMessage("ControlEnded", this);
					lastclicked = b;
					// Returning here also skips the transform raycast for this release.
					return; // for now return since buttons are told to not overlap
				}
			}
		}
		if (registerTransformsEnded) {
			ray = Camera.main.ScreenPointToRay(new Vector3(currentPos.x, currentPos.y, 0.0f));
			if (Physics.Raycast(ray, out hit)){
				foreach(string t in transformTags) {
					// A tag listed twice in transformTags sends the message twice.
					if (string.Equals(t, hit.transform.gameObject.tag)){
						hit.transform.gameObject.SendMessage("ControlEnded", this);
					}
				}
			}
		}
	}
	
	// Activates pause menu, communicates event to all buttons in play.
	// Allows control notifications to function independently of other controls.
	
	public void PauseGame(ControlsRegister _cr){
		// The menu object must be active before Appear is sent, or its children would not receive
		// the message.
		PauseMenu.SetActiveRecursively(true);
		resumeButton.SendMessage("Appear");
		foreach (GUITexture button in buttons){
			button.SendMessage("Appear");
		}
		// texts may be null or hold empty slots; both are skipped.
		if (texts != null && texts.Length > 0){
			foreach (GUIText t in texts){
				if (t != null)
					t.SendMessage("Appear");
			}
		}
		if (shroud != null){
			shroud.SendMessage("Appear");
		}
		activeControls = true;
		// Stored so the parameterless UnpauseGame can hand control back to the same register.
		cr = _cr;
	}
	
	// Deactivates pause menu, communicates event to all buttons in play, 
	// deactivates control notifications to subject ControlsRegister.
	
	public void UnpauseGame(ControlsRegister _cr){
		resumeButton.SendMessage("Disappear");
		foreach (GUITexture button in buttons){
			button.SendMessage("Disappear");
		}
		// Unlike the overload below, this one has no null checks on texts, its entries or shroud.
		foreach (GUIText t in texts){
			t.SendMessage("Disappear");
		}
		shroud.SendMessage("Disappear");
		// Restores normal time; PuzzleControls reads input only while timeScale is 1.
		Time.timeScale = 1.0f;
		activeControls = false;
		_cr.UnpauseGame();
	}
	
	// Only to unpause ControlsRegisterPaused having overridden second controller.

	public void UnpauseGame(){
		resumeButton.SendMessage("Disappear");
		foreach (GUITexture button in buttons){
			button.SendMessage("Disappear");
		}
		if (texts != null && texts.Length > 0){
			foreach (GUIText t in texts){
				if (t != null)
					t.SendMessage("Disappear");
			}
		}
		if (shroud != null){
			shroud.SendMessage("Disappear");
		}
		Time.timeScale = 1.0f;
		activeControls = false;
		cr.UnpauseGame();
	}
}
