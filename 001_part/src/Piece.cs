/*
 * Drives one draggable puzzle piece between the tray (slider) and the board. Start finds scene
 * objects by name, places the piece above its slider key, records its resting height, may restore
 * a saved position, then disables the component so Update stays idle until it is enabled again.
 * While targeted, mouse or single-touch input moves the piece through ProcessMove, which raycasts
 * and stores per-frame deltas; release calls FinishMove, which tries CheckLock and otherwise
 * starts a slide from the summed deltas. Crossing the tray edge, CheckAboveSlider swaps tag and
 * parent and has SliderSelector expand or contract its keys. The statics target,
 * lastDroppedOnBoard and gameOn are shared by all pieces.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Piece : MonoBehaviour 
{
    public LinkedListNode<Transform> node;
    public int pType; //piece type
    public Material mat; //material
    public Texture2D img; //texture for this piece
    public int pieceNum;
    public Vector2 siz; //size
    /// <summary>
    /// Four edge values, one per side, in the order west, south, east, north.
    /// </summary>
    public Vector4 masks; //masks WSEN
	public Vector4 connsG; //global valsegf WSEN
    public bool targeted;
    public bool pickUpInSlider; //is this in the slider or on the board?
    public Vector3 lockCoords; //orig pos for lock
    public Transform lockTransform; //orig pos for lock
	public Transform slider;
	private SliderSelector sliderSelectorScript;
	private BoardPieceLight boardPieceLightScript;
	private PuzzleProgress puzzleProgressScript;
	private bool shrink; //shrinking?
	private bool grow; //growing?
    private float maxLockDist = 2f;
	public Vector3 sliderSize;
	public Vector3 originalSize;
	private Transform placementBox;
	public Vector3 sliderOffset = Vector3.zero;
	public bool free = true;
	public bool inSlider = true;
	private float shrinkRate = 2f;
	private float growthRate = 3f;
	/// <summary>
	/// Ring buffer of the last slideIMax per-frame moves, written by ProcessMove and summed by
	/// SlideCalc.
	/// </summary>
	private Vector3[] slidePoints;
	private int slideIndex;
	private int slideIMax = 4;
	private Vector3 slideVector;
	public float sliderSizeMod = .6f;
	public Transform mySliderKey;
	private Vector3 moveOffset;
	private bool sliding;
	private bool aboveSlider;
	private bool lastAboveSlider;
	private bool justPickedUp;
	private bool justPutDown;
	private Ray ray;
	private RaycastHit hit;
	private float slideResistance = .7f;
	private float killSlideMagnitude = .1f;
	private float maxSlideMagnitude = 5f;
	private float highestoffset = 5;
	private Vector2 thisPos;
	private Vector3 posBeforeMove;
	private float normalheight;
	public Vector3[] outline;
	private LoadToBlack ltb;
	public static Piece target;
	private bool isLocked;
	private static bool _isPC;
	private static bool _isPCSet;
	private static string platform =null;

	public static Piece lastDroppedOnBoard;
	public static bool gameOn;
	
	void Start()
	{
		ltb = PuzzleControls.instance.ltb;
		platform = PlayerPrefs.GetString("Platform");
		node = new LinkedListNode<Transform>(this.transform);
		puzzleProgressScript = GameObject.Find("PuzzleController").GetComponent<PuzzleProgress>();
		boardPieceLightScript = GameObject.Find("BoardPieceLight").GetComponent<BoardPieceLight>();
		placementBox = GameObject.Find("PlacementBox").transform;
		slidePoints = new Vector3[slideIMax];
		slider = GameObject.Find("Slider").transform;
		sliderSelectorScript = slider.GetComponent<SliderSelector>();
		ShrinkFull();
		transform.position = mySliderKey.position + Vector3.up;
		normalheight = transform.position.y;
		// A saved parent of "PieceParent" leaves the piece at its tray spot; otherwise CheckOnLoad
		// restores the position and parent.
		if (PlayerPrefs.HasKey("HasSave")) {
			StartCoroutine(CheckOnLoad());
		}
		enabled = false;
	}
	
	/// <summary>
	/// The restored piece goes through CheckAboveSlider and FinishMove like a normal drop, so it
	/// can lock again; an empty parent name puts it at the scene root.
	/// </summary>
	IEnumerator CheckOnLoad() {
		yield return new WaitForSeconds (.2f);
		if (SaveState.HasPiece(this)) {
			string parent = SaveState.GetParent(this);
			if (parent != "PieceParent") {
				transform.position = SaveState.GetPos(this);
				if (string.IsNullOrEmpty(parent)) {
					transform.parent = null;
				}
				else {
					transform.parent = GameObject.Find(parent).transform;
				}
				CheckAboveSlider();
				FinishMove();
			}
		}
	}
    public void CreatePiece(int _pType,Material _sourceMaterial,int _pieceNum, Texture2D _img, Vector2 _size, Vector4 _masks, Vector3 _lockCoords, Transform _lockTransform)
	{
		pType = _pType;
        // The material is copied, so setting mainTexture changes only this piece.
        mat = new Material(_sourceMaterial);
        pieceNum = _pieceNum;
        img = _img;
        siz = _size;
        masks = _masks;
        lockCoords = _lockCoords;
        lockTransform = _lockTransform;
        mat.mainTexture = img;
	}
    /// <summary>
    /// Unlike the other overload, this leaves pType and masks as they were.
    /// </summary>
    public void CreatePiece(Material _sourceMaterial,int _pieceNum, Texture2D _img, Vector2 _size, Vector3 _lockCoords, Transform _lockTransform)
	{
        mat = new Material(_sourceMaterial);
        pieceNum = _pieceNum;
        img = _img;
        siz = _size;
        lockCoords = _lockCoords;
        lockTransform = _lockTransform;
        mat.mainTexture = img;
	}
	void SetHighest(float _highestPiece) {
		transform.position = new Vector3(transform.position.x, _highestPiece,transform.position.z);
	}
	
	void PickUp(Vector3 _hitPoint) {
		justPickedUp = true;
		targeted=true;
		target = this;
		sliding = false;
		// Keeps the grab offset in x and z so the piece does not jump under the cursor: a piece at
		// (2,y,3) grabbed at (1.5,?,3.2) gets offset (0.5,0,-0.2).
		moveOffset = transform.position - new Vector3(_hitPoint.x, transform.position.y,_hitPoint.z);
	}
	
	void Update () {
		if(targeted) {
			CheckAboveSlider();
			if (Input.GetMouseButton(0)) {
				thisPos = Input.mousePosition;
				ProcessMove();
			}
			if (Input.GetMouseButtonUp(0)) {
				thisPos = Input.mousePosition;
				FinishMove();
			}
 			int i = Input.touchCount;
 			// Only a single touch drives the piece; multi-touch is ignored, as is a touch whose tap
 			// the mouse path has already dropped.
 			if (targeted && i > 0 && i < 2) {
 				foreach (Touch touch in Input.touches) {
 					if (touch.phase == TouchPhase.Moved) {
 						thisPos = touch.position;
 						ProcessMove();
 					}
 					if (touch.phase == TouchPhase.Ended) {
 						thisPos = touch.position;
 						FinishMove();
 					}
 				}
 			}
			
			CheckBounds();
		}
		else 
		{
			if (!isLocked) {
				if(sliding) {
					CheckAboveSlider();
					Slide ();
					CheckBounds();
				}
				// The piece dropped on the board most recently rests highestoffset (5) higher than
				// the others.
				if (Piece.lastDroppedOnBoard != this) {
					transform.position = new Vector3(transform.position.x,normalheight,transform.position.z);
				}
				else {
					transform.position = new Vector3(transform.position.x,normalheight + highestoffset,transform.position.z);
				}
			}
		}
	}
	/// <summary>
	/// Cached on first read, so later values of platform are ignored.
	/// </summary>
	static bool isPC {
		get { 
			if(_isPCSet)
				return _isPC;
			_isPC = platform == "PC ";
			_isPCSet = true;
			return _isPC;
		}
	}
	void CheckAboveSlider() {
		if (!isPC) {
			// aboveSlider is true once the piece is past the tray's far edge: in z on touch
			// platforms, to the left in x on PC.
			if (transform.position.z > slider.position.z + slider.localScale.z/2f) {
				aboveSlider = true;
			}
			else {
				aboveSlider = false;
			}
		}
		else {
			if (transform.position.x < slider.position.x - slider.localScale.x/2f) {
				aboveSlider = true;
			}
			else {
				aboveSlider = false;
			}
		}
		if (lastAboveSlider && aboveSlider) {
			//NOTHING
		}
		else if (!lastAboveSlider && !aboveSlider) {
			if (justPickedUp) {
				shrink = false;
				grow = true;
				justPickedUp = false;
			}
			else if (justPutDown) {
				grow = false;
				shrink = true;
				justPutDown = false;
			}
		}
		else if (lastAboveSlider && !aboveSlider) {
			sliderSelectorScript.SmoothExpandKeys(this.transform);
			transform.gameObject.tag = "PieceInSlider";
			transform.parent = mySliderKey;
		}
		else if (!lastAboveSlider && aboveSlider) {
			transform.gameObject.tag = "Piece";
			transform.parent = null;
			sliderSelectorScript.SmoothContractKeys(this.transform);
		}
		lastAboveSlider = aboveSlider;
	}
	void CheckBounds() {
		// Clamps x and z to half of placementBox's local scale around the world origin: a box 20
		// wide keeps x within -10 to 10.
		if (transform.position.x > placementBox.localScale.x * .5f) {
			transform.position = new Vector3(placementBox.localScale.x * .5f, transform.position.y,transform.position.z);
		}
		if (transform.position.x < placementBox.localScale.x * -.5f) {
			transform.position = new Vector3(placementBox.localScale.x * -.5f, transform.position.y,transform.position.z);
		}
		if (transform.position.z > placementBox.localScale.z * .5f) {
			transform.position = new Vector3(transform.position.x, transform.position.y,placementBox.localScale.z * .5f);
		}
		if (transform.position.z < placementBox.localScale.z * -.5f) {
			transform.position = new Vector3(transform.position.x, transform.position.y,placementBox.localScale.z * -.5f);
		}
	}
	void ProcessMove() {
		posBeforeMove = transform.position;
		ray = Camera.main.ScreenPointToRay(new Vector3(thisPos.x, thisPos.y,0));
		if (Physics.Raycast(ray,out hit)) {
			// While dragged the piece floats at normalheight plus twice highestoffset; if the ray
			// hits nothing it stays put and a zero move is recorded.
			transform.position = new Vector3(hit.point.x,normalheight + highestoffset*2, hit.point.z) + moveOffset;
		}
		// Records this frame's move in x and z in the ring over slidePoints, which SlideCalc sums.
		slidePoints[slideIndex] = new Vector3(transform.position.x - posBeforeMove.x, 0, transform.position.z - posBeforeMove.z);
		slideIndex++;
		if (slideIndex >= slideIMax) {
			slideIndex = 0;
		}
	}
	void FinishMove() {
		targeted = false;
		target = null;
		justPutDown = true;
		if (pickUpInSlider) {
			pickUpInSlider = false;
			sliding = true;
		}
		else {
			// On the board the piece gets the dropped height and its original world scale back.
			transform.position = new Vector3(transform.position.x,normalheight + highestoffset,transform.position.z);
			Piece.lastDroppedOnBoard = this;
			globalScale = originalSize;
		}
		// The lock check runs before any slide starts, so a locked piece has free false and does
		// not slide.
		CheckLock ();
		if (free) {
			sliding = true;
			SlideCalc();
			// Only settles the tray keys when the piece ends up in the tray, as CheckAboveSlider judged it.
			if(!aboveSlider) {
				sliderSelectorScript.SettleFinalExpandedKey();
			}
		}
	}
	void ShrinkFull() {
		// Records the current world scale as originalSize.
		originalSize = globalScale;
	}
	void SetScale(Vector3 gScale) {
		// Detaching makes localScale equal the world scale; reattaching afterwards keeps that
		// world scale.
		Transform t = transform.parent;
		transform.parent = null;
		transform.localScale = gScale;
		transform.parent = t;
	}
	Vector3 globalScale {
		get 
		{
			return transform.lossyScale;
		}
		set 
		{
			SetScale(value);
		}
	}


	void SlideCalc() {
		slideVector = Vector3.zero;
		// Visits each of the four slots once starting at slideIndex, which ends where it began:
		// four moves of (0.2,0,0) give (0.8,0,0).
		for (int i = 0; i < slideIMax; i++) {
			slideVector += slidePoints[slideIndex];
			slideIndex++;
			if (slideIndex >= slideIMax) {
				slideIndex = 0;
			}
		}

	}
	void Slide() {
		// Each frame the velocity loses 30%: 0.8 gives 0.56, 0.392, 0.274, 0.192, 0.134, 0.094, so
		// sliding stops after six frames and about 1.65 units, the last move still applied.
		slideVector *= slideResistance;
		if (slideVector.magnitude > maxSlideMagnitude) {
			slideVector.Normalize();
			slideVector.Scale(new Vector3(maxSlideMagnitude,0f, maxSlideMagnitude));
		}
		if (slideVector.magnitude < killSlideMagnitude) {
			sliding = false;
		}
		transform.position += slideVector;
		
	}
	void CheckLock() {
        // Locks when the x,z distance to lockCoords is under 0.325 key spacings, so within 0.65 if
        // sliderKeyDist is 2.
        if (Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(lockCoords.x, lockCoords.z)) < SliderSelector.sliderKeyDist * .325f) {
			if (gameOn) {
				ltb.PlayOneShot(ltb.oneShots[7]); 
			}
			free = false;
			isLocked = true;
			transform.position = lockCoords + Vector3.up; 
			// Saving is skipped once the puzzle is finished.
			if (!PuzzleProgress.bfinished) {
				SaveState.Save(this);
			}
			globalScale = originalSize;
			if (gameOn) {
				boardPieceLightScript.transform.localScale = transform.lossyScale;
				boardPieceLightScript.transform.position = transform.position + new Vector3(0f,.1f,0f);
				boardPieceLightScript.LightUp(transform);
			}
            lockTransform.SendMessage("PieceLockedIn", pType);
            gameObject.tag = "Untagged";
			// Without a collider, raycasts no longer hit the piece.
			Destroy(gameObject.collider);
			StartCoroutine(MoveToBottom());
        }
    }
	IEnumerator MoveToBottom() {
		yield return new WaitForSeconds(4.5f);
		transform.position = lockCoords;
		// The board slot name pads pieceNum to three digits, so piece 7 goes under
		// "BoardPiece007"; only this component is destroyed, the object stays.
		transform.parent = GameObject.Find("BoardPiece" + pieceNum.ToString().PadLeft(3, '0')).transform;
		Destroy(this);
	}
}
