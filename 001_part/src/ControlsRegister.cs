/*
 * Turns mouse and single-touch input into press and release events for on-screen GUITexture
 * buttons and for tagged scene objects. Update records the press position in firstPos and the
 * release position in currentPos, and uses inputBusy to switch between the two. On release,
 * ControlEnded sends a ControlEnded message, with this component as the argument, to the first
 * enabled button that both positions fall on; otherwise it raycasts for objects whose tag is in
 * transformTags. Sounds play through the shared LoadToBlack, which Start finds or creates from
 * LTBPrefab. PauseGame and UnpauseGame stop and resume all of this.
 */
using UnityEngine;

public class ControlsRegister : MonoBehaviour {
	
	public bool controlBeganOn;
	public bool controlEndedOn = true;
	public bool registerButtonsBegan;
	public bool registerButtonsEnded = true;
	public bool registerTransformsBegan;
	public bool registerTransformsEnded;
	
	public float controlWait = 0.1f;
	public GUITexture pauseButton;
	public GUITexture[] buttons;
	public string[] transformTags;
	
	public AudioClip confirmSound;	// for button press
	public AudioClip errorSound;	// for plus-one-life error: button not avail yet
	
	/// <summary>
	/// True between a detected press and its release; it decides whether Update looks for a press
	/// or a release.
	/// </summary>
	private bool inputBusy;
    public Vector3 firstPos;  //initial position used to determine which button in Begun state
	public Vector3 currentPos; //position where end happens (to verify still on button and only for buttons. Transforms are always Ended state at this point.
	
	private Ray ray;
    private RaycastHit hit;
	
	public Transform loadToBlack;
	public LoadToBlack ltb;
	public GameObject LTBPrefab;
	
	private bool activeControls;
    private float nextControl;

	void Start()
    {
		// get transition screen prefabs and info
		GameObject go = GameObject.Find("LoadToBlack");
		if(go==null)
			loadToBlack = ((GameObject)Instantiate (LTBPrefab, new Vector3(0,0,0),Quaternion.identity)).transform;
		else
			loadToBlack = go.transform;
		ltb = loadToBlack.gameObject.GetComponent<LoadToBlack>();
		
		activeControls = true;
	}
    void Update()
    {
        if (activeControls)
        {
            // nextControl is reset to the current time plus controlWait at the end of every active
            // frame. So press detection runs only when not busy and the previous active frame was
            // at most controlWait (0.1 s by default) earlier; otherwise the release branch is
            // checked.
            if (!inputBusy && nextControl >= Time.time)//on Control Began
            {
                if (Application.platform != RuntimePlatform.IPhonePlayer && Input.GetMouseButtonDown(0))
                {
                    firstPos = Input.mousePosition;
                    inputBusy = true;
                    if (controlBeganOn == true) //defaults to  false
                        ControlBegan();
                }
                int touches = Input.touchCount;
                // Only exactly one touch is handled; with two or more fingers down, no press is
                // recorded.
                if (touches > 0 && touches < 2)//on ControlBegan (if multiple touches, all will fire. <2 prevents)
                {
                    for (var i = 0; i < Input.touches.Length; i++)
                    {
                        if (Input.touches[i].phase == TouchPhase.Began)
                        {
                            inputBusy = true;
                            firstPos = Input.touches[i].position;
                            if (controlBeganOn == true) //defaults to  false
                                ControlBegan();
                        }
                    }
                }
            }else if(controlEndedOn)
            {
                if (Application.platform != RuntimePlatform.IPhonePlayer && Input.GetMouseButtonUp(0))
                {
                    inputBusy = false;
                    currentPos = Input.mousePosition;

                    ControlEnded();

                }
                int touches = Input.touchCount;
                if (touches > 0 && touches < 2)//on ControlEnded (if multiple touches, all will fire. <2 prevents)
                {
                    for (var i = 0; i < Input.touches.Length; i++)
                    {
                        if (Input.touches[i].phase == TouchPhase.Ended)
                        {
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
	
	void ControlBegan()
    {						
		if(registerButtonsBegan)
		{
			foreach(GUITexture b in buttons) 
			{
				// The first button in array order under the press point wins; the message names
				// that method on the button's object.
				if( !b.HitTest(firstPos, Camera.main) )
					continue; 
				
				b.SendMessage ("ControlBegan", this);
				// Returning here also skips the transform raycast for this press.
				return;
			}
		}
		
		if(registerTransformsBegan){
			ray = Camera.main.ScreenPointToRay( new Vector3( firstPos.x, firstPos.y, 0 ) );
			if ( Physics.Raycast(ray, out hit) )
			{
				foreach(string tag in transformTags){
					if(string.Equals(tag,hit.transform.gameObject.tag)){
						hit.transform.gameObject.SendMessage ("ControlBegan", this);
					}
				}
			}
		}
	}
	
	void ControlEnded()
	{
		if (registerButtonsEnded) 
		{
			// A press and release that both land on the pause button end handling here, with no
			// sound and no message from this method.
			if(pauseButton != null && pauseButton.HitTest(firstPos, Camera.main) && pauseButton.HitTest(currentPos, Camera.main))
			{//if first touch was on pauseButton, exit early
				return;
			}
			bool hitSomething = false;
			foreach (GUITexture b in buttons) 
			{
				if(!b.enabled)
					continue;
				
				// Both the press and the release must fall on the same button, so dragging off a
				// button cancels it.
				if (!b.HitTest (firstPos, Camera.main)||!b.HitTest (currentPos, Camera.main)) 
					continue;
				hitSomething = true;
				print (b.name);
				// oneShots[0] plays for a hit and oneShots[1] for a miss, so LoadToBlack must hold
				// at least two clips.
				ltb.PlayOneShot(ltb.oneShots[0]);
				b.SendMessage ("ControlEnded", this);
				return;
			}
			if(!hitSomething)
			{
				ltb.PlayOneShot(ltb.oneShots[1]);
			}
		}
		
		if(registerTransformsEnded){
			// Only the release point is raycast; firstPos is not checked for transforms.
			ray = Camera.main.ScreenPointToRay( new Vector3( currentPos.x, currentPos.y, 0 ) );
			if ( Physics.Raycast(ray, out hit) )
			{		
				foreach(string tag in transformTags){
					if(string.Equals(tag,hit.transform.gameObject.tag)){
						hit.transform.gameObject.SendMessage ("ControlEnded", this);
					}
				}
			}
		}
	}
	
	public void PauseGame()
	{
		// Repeated calls while paused do nothing, so the pause button gets the message only once
		// per pause.
		if(activeControls==false)
			return;
		activeControls = false;
		pauseButton.SendMessage ("PauseGame", this);
	}
	
	public void UnpauseGame()
	{
		// Restores normal game speed on resume.
		Time.timeScale = 1;
		activeControls = true;
	}

	
}
