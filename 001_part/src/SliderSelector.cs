/*
 * Keeps puzzle pieces in a scrollable row and eases them into evenly spaced slots. usedKeys holds
 * the row in order: pieces enter by position or at random and leave when taken out, and
 * FixedUpdate moves the piece at each index toward its slot, so the others close up or make room.
 * Scrolling moves pieceParent, which inserted pieces are parented to. It moves along x, or along z
 * when the stored platform marks a PC, and is driven by drag, touch or the mouse wheel before
 * coasting on a decaying SlideDelta. Each Update also pushes the row back so that its first and
 * last pieces keep the world origin between them.
 */
using UnityEngine;
using System.Collections.Generic;

public class SliderSelector : MonoBehaviour {

    public Transform sliderKey;

    public LinkedList<Transform> unusedKeys;
    public LinkedList<Transform> usedKeys;
    private Transform[] _UnusedKeys;
    private Transform[] _UsedKeys;
    public Transform[] UnusedKeys
    {
        get
        {
            // The cached array is rebuilt whenever the list no longer holds the same keys in order.
            if (_UnusedKeys == null || !System.Linq.Enumerable.SequenceEqual(_UnusedKeys, unusedKeys))
            {
                _UnusedKeys = new Transform[unusedKeys.Count];
                unusedKeys.CopyTo(_UnusedKeys, 0);
            }
            return _UnusedKeys;
        }
        set
        {
           
     
        }
    }
    /// <summary>
    /// Works like UnusedKeys but over usedKeys. The same array instance is returned until the
    /// list's contents or order change, and the check walks the whole list on every get.
    /// </summary>
    public Transform[] UsedKeys
    {
        get
        {
            if (_UsedKeys == null || !System.Linq.Enumerable.SequenceEqual(_UsedKeys, usedKeys))
            {
                _UsedKeys = new Transform[usedKeys.Count];
                usedKeys.CopyTo(_UsedKeys, 0);
            }
            return _UsedKeys;
        }
        set
        {


        }
    }

    // Pieces go on a board. This transform should define the scale and position of the board if it is set.
    public Transform board;

    /// <summary>
    /// Backing fields for isPC, which compares platform once and caches the result.
    /// </summary>
    private bool _isPC;
    private bool _isPCSet;
    /// <summary>
    /// Limit in either direction on slideVector in SlideForceCalc.
    /// </summary>
    private float maxSlidePower = 2.5f;
    /// <summary>
    /// Per-frame multiplier on SlideDelta while coasting; at 0.5 the speed roughly halves each
    /// frame.
    /// </summary>
    public float slideResistance = 0.5f;
    /// <summary>
    /// Coasting stops once the absolute value of SlideDelta falls below this.
    /// </summary>
    public float killSlideMagnitude = 0.1f;
    /// <summary>
    /// World distance between neighbouring slots. It is static, so every instance shares the value
    /// that Awake last wrote.
    /// </summary>
    public static float sliderKeyDist = 8;
    /// <summary>
    /// Awake replaces this with SetPuzzleSizeX times SetPuzzleSizeY.
    /// </summary>
    private int maxNumSlideKeys = 25;

    /// <summary>
    /// Signed distance that pieceParent moved in the latest ProcessMove, along the slide axis only.
    /// </summary>
    private Vector3 slideAmount;
    private Vector3 slideVector;

    /// <summary>
    /// Set in Awake, so it refers to the most recently woken instance.
    /// </summary>
    public static SliderSelector instance;
    string platform;

    Transform currentlyHeldPiece;
    /// <summary>
    /// Node of the piece most recently inserted by SmoothExpandKeys; a contract sets it back to
    /// null.
    /// </summary>
    public LinkedListNode<Transform> currentExpandingKey;

    public bool moving;
    public bool sliding;
    public Vector3 moveOffset;
    Vector3 thisPos;
    Vector3 lastPos;

    /// <summary>
    /// Slide speed along the axis. While dragging it is the pointer's pixel change per frame;
    /// afterwards it decays, and AfterSlide moves the row by 1/32 of it each frame.
    /// </summary>
    public float SlideDelta;
    public GameObject pieceParent;

    public bool deleteSave;

    private Vector3 posBeforeMove;

    private Ray ray;
    private RaycastHit hit;

    /// <summary>
    /// Evaluated only once, so reading it before Awake sets platform caches false for good. A
    /// missing Platform key also gives false.
    /// </summary>
    private bool isPC
    {
        get
        {
            if (!_isPCSet)
            {
                _isPC = platform == "PC ";
                _isPCSet = true;
            }
            return _isPC;
        }
    }

    void Awake()
    {
        platform = PlayerPrefs.GetString("Platform");

        currentExpandingKey = null;

        instance = this;

        unusedKeys = new LinkedList<Transform>();
        usedKeys = new LinkedList<Transform>();

        // GetInt returns 0 for a missing key. sizeX must be above 0, because both spacing formulas
        // below divide by it.
        int sizeX = PlayerPrefs.GetInt("SetPuzzleSizeX");
        int sizeY = PlayerPrefs.GetInt("SetPuzzleSizeY");
        maxNumSlideKeys = sizeX * sizeY;

        // orthographicSize is half the view height in world units, so this gives world units per
        // screen pixel. Size 5 on a 1000-pixel-high screen gives 0.01, which turns the 166.67
        // pixels below into 1.67 units.
        float heightToWorldUnitsRatio = Camera.main.orthographicSize * 2f / Screen.height;
        // With a width of 1000 and 6 columns this gives 166.67 before the scaling to world units.
        sliderKeyDist = Screen.width / (float)sizeX * heightToWorldUnitsRatio;

        if (board != null)
        {
            // A board replaces the screen-based spacing with 1.5 board columns; an x scale of 12
            // with 6 columns gives 3.
            sliderKeyDist = (board.lossyScale.x / sizeX) * 1.5f;
        }


        // Moves the parent back by half the total slot length along the slide axis; 24 keys at
        // spacing 2 shift it 24 units.
        if (!isPC)
        {
            pieceParent.transform.position -= new Vector3(maxNumSlideKeys / 2f * sliderKeyDist, 0, 0);
        }
        else
        {
            pieceParent.transform.position -= new Vector3(0, 0, maxNumSlideKeys / 2f * sliderKeyDist);
        }
    }

    public void SmoothContractKeys(int _slideKey)
    {
    }

    /// <summary>
    /// Takes piece out of the row, after which FixedUpdate pulls every later piece back one slot as
    /// their indices drop. Remove drops the first node holding piece and does nothing if there is
    /// none. piece must carry a Piece component, or p.node throws.
    /// </summary>
    public void SmoothContractKeys(Transform piece)
    {
        currentlyHeldPiece = null;
        Piece p = piece.GetComponent<Piece>();
        int before = usedKeys.Count;

        usedKeys.Remove(piece);
        print(string.Format("contract:\n\tused{0}:{1}", before, usedKeys.Count));
        currentExpandingKey = null;
        p.node = null;
        smoothContractOn = true;
    }

    public bool smoothContractOn;

    public void SmoothExpandKeys(int _slideKey, Transform _movingPiece, Vector3 _sliderOffset)
    {
    }

    /// <summary>
    /// Inserts piece before the first key at or beyond it on the slide axis, which keeps usedKeys
    /// ordered by position, and reparents piece so it scrolls with the row. With keys at x -2, 0
    /// and 2 and a piece at 1, the walk stops at 2 and the piece takes index 2; FixedUpdate then
    /// eases the old key at 2 into index 3.
    /// </summary>
    public void SmoothExpandKeys(Transform piece)
    {
        currentlyHeldPiece = piece;

        LinkedListNode<Transform> key = usedKeys.First;
        currentExpandingKey = key;
        if (!isPC)
        {
            // The walk passes over destroyed keys (a null Value), whose position can't be read.
            while (key != null && (key.Value == null || key.Value.position.x < (piece.transform.position.x)))
            {
                key = key.Next;
            }
        }
        else
        {
            while (key != null && (key.Value == null || key.Value.position.z < (piece.transform.position.z)))
            {
                key = key.Next;
            }
        }

        


        // No key lies at or beyond the piece, so the piece goes last.
        if (key == null)
        {
            usedKeys.AddLast(piece);
            currentExpandingKey = usedKeys.Last;
        }
        else if ((isPC && piece.transform.position.z > key.Value.position.z) || (!isPC && piece.transform.position.x > key.Value.position.x))
        {
            usedKeys.AddFirst(piece);
            currentExpandingKey = usedKeys.First;
        }
        else
        {
            usedKeys.AddBefore(key, piece);
            // AddBefore puts the piece directly before key, so key.Previous is the new node.
            currentExpandingKey = key.Previous;
        }

        smoothExpandOn = true;

        piece.parent = pieceParent.transform;
    }

    public bool smoothExpandOn;


    /// <summary>
    /// Randomly insert a piece into the linked list of keys
    /// </summary>
    /// <param name="piece"></param>
    /// <returns></returns>
    public Transform insertRandomly(Transform piece)
    {
        // The upper bound is exclusive for ints, so Count + 1 lets rand be Count and the piece go
        // last.
        int rand = Random.Range(0, usedKeys.Count + 1);
        // With 3 keys, rand runs from 0 to 3. A value of 3 appends; a value of 1 walks one step
        // and inserts before the second node, so the piece takes index 1.
        if (rand == usedKeys.Count)
        {
            usedKeys.AddLast(piece);
        }
        else
        {
            var curNode = usedKeys.First;
            int count = 0;
            // rand is below Count on this path, so the walk never runs off the end of the list.
            while (count < rand)
            {
                count++;
                curNode = curNode.Next;
            }
            usedKeys.AddBefore(curNode, piece);
        }
        piece.transform.parent = pieceParent.transform;
        // The piece starts at the parent's origin, and FixedUpdate eases it from there into its
        // slot.
        piece.transform.localPosition = Vector3.zero;
        return piece;
    }

    public void SettleFinalExpandedKey()
    {

    }

    /// <summary>
    /// Stores the gap between the parent and the hit point along the slide axis only, with the
    /// other parts left at 0. With the parent at x 3 and a hit at x 5 the gap is -2, and
    /// ProcessMove then puts the parent at the hit x minus 2, keeping the grabbed spot under the
    /// pointer.
    /// </summary>
    private void PickUp(Vector3 _hitPoint)
    {
        moving = true;
        sliding = false;

        if (!isPC)
        {
            moveOffset = pieceParent.transform.position - new Vector3(_hitPoint.x, pieceParent.transform.position.y, pieceParent.transform.position.z);
        }
        else
        {
            moveOffset = pieceParent.transform.position - new Vector3(pieceParent.transform.position.x, pieceParent.transform.position.y, _hitPoint.z);
        }
    }

    void Update()
    {
        // One-shot flag: deletes the save on the next frame and then clears itself.
        if (deleteSave)
        {
            SaveState.DeleteSave();
            deleteSave = false;
        }

        // Without at least one key there is nothing to scroll, and an empty row returns silently.
        if (usedKeys == null)
        {
            print("nullA"); return;
        }
        else if (usedKeys.First == null)
        {
            return;
        }
        else if (usedKeys.First.Value == null)
        {
            print("nullC"); return;
        }

       


        Transform lower = usedKeys.First.Value;
        Transform higher = usedKeys.Last.Value;
        Vector3 lowerPos = Vector3.zero;
        Vector3 higherPos = Vector3.zero;

        if (lower != null)
            lowerPos = usedKeys.First.Value.position;

        if (higher != null)
            higherPos = usedKeys.Last.Value.position;


        var mouseWheel = Input.GetAxis("Mouse ScrollWheel");

        if (Mathf.Abs(mouseWheel) > 0.001f)
        {
            Debug.Log("MouseWheel : " + mouseWheel.ToString());
            // A wheel value of 0.1 subtracts 10 from SlideDelta and starts coasting.
            this.SlideDelta -= mouseWheel * 100;
            sliding = true;
        }

        if (moving)
        {
            // Dragging is followed only while the row straddles the origin, judged from positions
            // read at the top of this frame.
            if ((!isPC && lowerPos.x <= 0.0f && higherPos.x >= 0.0f) ||
                (isPC && lowerPos.z <= 0.0f && higherPos.z >= 0.0f))
            {
                // lastPos holds the previous frame's pointer, so SlideDelta below is one frame's
                // pixel motion. On PC, vertical screen motion drives the z axis.
                lastPos = thisPos;
                if (Input.GetMouseButton(0))
                {
                    thisPos = Input.mousePosition;
                }
                if (Input.GetMouseButtonUp(0))
                {
                    thisPos = Input.mousePosition;
                    sliding = true;
                    moving = false;
                }

                // A touch overrides the mouse for this frame. Releasing either one ends the drag
                // and hands control over to coasting.
                int fingers = Input.touchCount;
                if (fingers >= 1)
                {
                    Touch touch = Input.touches[0];
                    if (touch.phase == TouchPhase.Moved)
                    {
                        thisPos = touch.position;
                    }
                    if (touch.phase == TouchPhase.Ended)
                    {
                        thisPos = touch.position;
                        sliding = true;
                        moving = false;
                    }
                }

                if (!isPC)
                {
                    SlideDelta = (thisPos - lastPos).x;
                }
                else
                {
                    SlideDelta = (thisPos - lastPos).y;
                }

                ProcessMove();
            }
        }



        if (sliding)
        {
            AfterSlide();
        }

        // When the first piece reaches or passes 0, the parent shifts it back to 0. When the last
        // piece reaches 0 from the other side, it is pushed to just past 0 so the test fails on
        // the next frame. Both cases also reverse and damp the speed, so 10 becomes -2. While
        // Piece.target is set, only the damping happens.
        if (!isPC)
        {
            if (lower.position.x >= 0)
            {
                if (Piece.target == null)
                {
                    pieceParent.transform.position -= new Vector3(lower.position.x, 0, 0);
                }
                SlideDelta *= -0.2f;
            }
            if (higher.position.x <= 0)
            {
                if (Piece.target == null)
                {
                    pieceParent.transform.position += new Vector3(-higher.position.x + 0.001f, 0, 0);
                }
                SlideDelta *= -0.2f;
            }
        }
        else
        {
            if (lower.position.z >= 0)
            {
                if (Piece.target == null)
                {
                    pieceParent.transform.position -= new Vector3(0, 0, lower.position.z);
				}
                SlideDelta *= -0.2f;
            }
            if (higher.position.z <= 0)
            {
                if (Piece.target == null)
                {
                    pieceParent.transform.position += new Vector3(0, 0, -higher.position.z + 0.001f);
				}
                SlideDelta *= -0.2f;
            }
        }
    }

    /// <summary>
    /// The ray must hit a collider; without a hit the parent stays where it is and slideAmount ends
    /// up zero. Only the slide axis changes, so the distance equals that axis's change, and its
    /// direction sets the sign.
    /// </summary>
    void ProcessMove()
    {
        posBeforeMove = pieceParent.transform.position;

        ray = Camera.main.ScreenPointToRay(new Vector3(thisPos.x, thisPos.y, 0));
        if (Physics.Raycast(ray, out hit))
        {
            if (!isPC)
            {
                pieceParent.transform.position = new Vector3(hit.point.x, pieceParent.transform.position.y,
                    pieceParent.transform.position.z) + moveOffset;
            }
            else
            {
                pieceParent.transform.position = new Vector3(pieceParent.transform.position.x,
                    pieceParent.transform.position.y, hit.point.z) + moveOffset;
            }
        }

        if (!isPC)
        {
            if (posBeforeMove.x < pieceParent.transform.position.x)
            {
                slideAmount = new Vector3(Vector3.Distance(pieceParent.transform.position, posBeforeMove), 0, 0);
            }
            else
            {
                slideAmount = new Vector3(-Vector3.Distance(pieceParent.transform.position, posBeforeMove), 0, 0);
            }
        }
        else
        {
            if (posBeforeMove.z < pieceParent.transform.position.z)
            {
                slideAmount = new Vector3(0, 0, Vector3.Distance(pieceParent.transform.position, posBeforeMove));
            }
            else
            {
                slideAmount = new Vector3(0, 0, -Vector3.Distance(pieceParent.transform.position, posBeforeMove));
            }
        }
    }

    void FinishMove()
    {
        moving = false;
        sliding = true;
        SlideForceCalc();
    }

    /// <summary>
    /// Doubles the last move and clamps it to plus or minus maxSlidePower, so a move of 1.5 gives
    /// 3, which is clamped to 2.5.
    /// </summary>
    void SlideForceCalc()
    {
        slideVector = Vector3.zero;
        slideVector += slideAmount * 2.0f;

        if (!isPC)
        {
            if (slideVector.x > maxSlidePower)
            {
                slideVector = new Vector3(maxSlidePower, 0, 0);
            }
            else if (slideVector.x < -1 * maxSlidePower)
            {
                slideVector = new Vector3(maxSlidePower * -1, 0, 0);
            }
        }
        else
        {
            if (slideVector.z > maxSlidePower)
            {
                slideVector = new Vector3(0, 0, maxSlidePower);
            }
            else if (slideVector.z < -1 * maxSlidePower)
            {
                slideVector = new Vector3(0, 0, maxSlidePower * -1);
            }
        }
    }

    /// <summary>
    /// Each frame scales SlideDelta by slideResistance times (1 - deltaTime/32), about 0.4997 at
    /// 0.02 s, and then moves the parent by a 32nd of it. Starting from 10, it drops below 0.1 on
    /// the seventh frame (about 0.08) and is zeroed before that frame's move.
    /// </summary>
    void AfterSlide()
    {
        SlideDelta *= (slideResistance * (1 - Time.deltaTime / 32));

        if (ASCheck)
        {
            print(Time.deltaTime);
        }
        

        if (Mathf.Abs(SlideDelta) < killSlideMagnitude)
        {
            sliding = false;
            SlideDelta = 0;
        }
        if (!isPC)
        {
            pieceParent.transform.position += new Vector3(SlideDelta / 32, 0, 0);
        }
        else
        {
            pieceParent.transform.position += new Vector3(0, 0, SlideDelta / 32);
        }

    }
    /// <summary>
    /// Each physics step closes a fraction of the remaining gap equal to Time.deltaTime times this
    /// value. In FixedUpdate that is the fixed step, so 0.02 times 5 gives 0.1.
    /// </summary>
    private float smoothSpeed = 5;

    /// <summary>
    /// Calculate the new positions according to a piece's index stored in used keys
    /// </summary>
    /// <param name="idx"></param>
    /// <returns></returns>
    Vector3 newPiecePositionsContract(int idx)
    {
        // Slot idx sits idx spacings along the axis from the parent, shifted back by half the
        // parent's scale minus 1.5 spacings, and raised 1 in y. With the parent at x 0, scale 10
        // and spacing 2, slots 0, 1 and 2 land at x -2, 0 and 2, and they move whenever the parent
        // does.
        if (!isPC)
            return pieceParent.transform.position + Vector3.right * idx * sliderKeyDist + new Vector3(-(pieceParent.transform.localScale.x * .5f - sliderKeyDist * 1.5f), 1, 0);
        else
            return pieceParent.transform.position + Vector3.forward * idx * sliderKeyDist + new Vector3(0, 1, -(pieceParent.transform.localScale.z * .5f - sliderKeyDist * 1.5f));
    }
    /// <summary>
    /// While this is set, AfterSlide prints deltaTime on every coasting frame.
    /// </summary>
    public bool ASCheck;
    /// <summary>
    /// One-shot flag: FixedUpdate logs each piece it moves for one step, then clears this.
    /// </summary>
    public bool printUpdate;
    /// <summary>
    /// Eases each piece toward the slot for its current index. Pieces within 0.01 of their slot are
    /// left alone, and the others close about a tenth of their remaining gap per step, so they slow
    /// down as they arrive.
    /// </summary>
    void FixedUpdate()
    {
        // ...for every piece in used keys...
        var node = usedKeys.First;
        int idx = 0;
        while (node != null)
        {
            // ...move piece index'd toward its new position...
            Vector3 newPiecePosition = newPiecePositionsContract(idx);
            var dist = Vector3.Distance(node.Value.position, newPiecePosition);
            if (dist > .01f)
            {
                if (printUpdate)
                    print("before:" + node.Value.position);
                node.Value.position = Vector3.Lerp(node.Value.position, newPiecePosition, Time.deltaTime * smoothSpeed);
                if (printUpdate)
                    print("after:" + node.Value.position);
            }

            // ...go to the next piece.
            node = node.Next;
            idx++;
        }
        if (printUpdate)
            print(idx.ToString() + " pieces updated.");
        printUpdate = false;
    }
}
