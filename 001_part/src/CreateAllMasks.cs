using UnityEngine;

/// <summary>
/// Builds one Vector4 per piece: x is the bottom edge, y the right edge, z the top edge, w the left
/// edge. A positive value is a tab and a negative one a blank. A border edge is always 0.
/// </summary>
public class CreateAllMasks : MonoBehaviour {

    //array that holds all masks
    private Vector4[] allMasks;
    //current mask being created
    private Vector4 currentMask;
    //current piece being created
    private int currentPiece;
    //redo current mask if something isn't right
    private bool redo;
    //how many people have requested a redo
    private int redoCount;
    //size of board X
    private int _numPiecesX;
    //size of board Y
    private int _numPiecesY;

    /*
        EXTRA CONDITION VARIABLES
    */
    
    private int[] charL;    //all left charcters
    /// <summary>
    /// The four tables sort edge numbers by magnitude, and FindType reads them to label each edge.
    /// </summary>
    private int[] charMs;   //all mid short charcters
    private int[] charMl;   //all mid long charcters
    private int[] charR;    //all right charcters
    /// <summary>
    /// Each entry is a pair of edge values (first, second). CustomBlock rejects a mask when two
    /// neighbouring components equal a pair, read clockwise x-y, y-z, z-w, w-x.
    /// </summary>
    private Vector2[] badMasksToRight; //masks that need to be blocked
    /// <summary>
    /// These pairs are compared against opposite components (x with z, y with w). Both entries are
    /// (0,0), and that check only runs when both components are non-zero, so neither entry can ever
    /// match.
    /// </summary>
    private Vector2[] badMasksAcross;  //masks that need to be blocked

    /// <summary>
    /// These hold the labels FindType returns: "left", "midLong", "right" or "none". Mid-short
    /// values also come back as "right". MaskTypes refreshes them before each characterization
    /// check.
    /// </summary>
    private string xType;   //type of piece x mask belongs to
    private string yType;   //type of piece y mask belongs to
    private string zType;   //type of piece z mask belongs to
    private string wType;   //type of piece w mask belongs to


	void Awake () 
    {
        // The tables must be filled before CreateMasks runs, or FindType and CustomBlock would
        // read null arrays.
        MakeCharacterizations();    //set up all the piece types
        MakeBadMasks();             //set up all Custom Checks
	}

    //send masks to puzzle generator
    public Vector4[] CreateMasks(int numPiecesX, int numPiecesY)
    {
        //get pieces X and Y
        _numPiecesX = numPiecesX;
        // Both counts must be at least 1. A zero X count makes the modulo in CreateAPiece throw.
        _numPiecesY = numPiecesY;

        //new array with size of total pieces
        allMasks = new Vector4[numPiecesX * numPiecesY];
       
        //set current piece to 0
        currentPiece = 0;

        //while we have made less masks than needed lets make more
        while(currentPiece < (numPiecesX * numPiecesY))
        {
            //reset values
            redo = false;
            // Each piece gets up to 10 attempts. After the 10th the last mask is kept even if it
            // failed the checks.
            redoCount = 0;

            //do-while will allow us to make a new mask if we need to redo it
            do
            {
                //found out what type of mask the piece is going to be then we make that mask
                CreateAPiece();

                //add one to the number of times we have redone this mask
                //very unlikely this would ever happen unless you have tons of
                //exceptions. As long as you have a respectable sized board you should never see
                //this happen
                redoCount += 1;
            }
            while(redo == true && redoCount < 10);

            //in case this does happen we log it for debugging but it's not a problem
            if(redoCount >= 10)
            {
                // The mask from the last attempt is stored anyway, so a failed check never stops
                // generation.
                Debug.Log("redoCount greater == 10 on piece: " + currentPiece);
            }

            //add the mask to the all masks array
            allMasks[currentPiece] = currentMask;

            //move onto next piece in line
            currentPiece = currentPiece + 1;
        }

        //return the full list of masks for the puzzle generator
        return allMasks;
    }

    //created a single masks for our board
    private void CreateAPiece()
    {

        //for every piece, X position
        int _xPiece = currentPiece % _numPiecesX;
        //for every piece, Y position
        int _yPiece = currentPiece / _numPiecesX;

        //piece type will help us determin which side it goes on
        //default is left, right, top, bottom
        //0 = top left corner              6 = bottom left corner
        //1 = top side                     7 = bottom side
        //2 = top right                    8 = bottom right
        //3 = left side           4 = middle          5 = right side
        int _pieceType = 4;

        //top left corner
        if(_xPiece == 0 && _yPiece == 0)
        {
            // The order of these tests matters. With a one-row board, row 0 is also the last row,
            // so the top cases win and the bottom edge still gets a random value instead of 0.
            _pieceType = 0;
        }
        //top right corner
        else if (_xPiece == _numPiecesX -1 && _yPiece == 0)
        {
            _pieceType = 2;
        }
        //top piece but not a corner
        else if (_yPiece == 0)
        {
            _pieceType = 1;
        }
        //bottom left corner
        else if (_xPiece == 0 && _yPiece == _numPiecesY - 1)
        {
            _pieceType = 6;
        }
        //bottom right corner
        else if (_xPiece == _numPiecesX -1 && _yPiece == _numPiecesY - 1)
        {
            _pieceType = 8;
        }
        //bottom but not corner
        else if (_yPiece == _numPiecesY - 1)
        {
            _pieceType = 7;
        }
        //left side
        else if (_xPiece == 0)
        {
            _pieceType = 3;
        }
        //right side
        else if (_xPiece == _numPiecesX -1)
        {
            _pieceType = 5;
        }
            
        // AssignMask reads masks already stored to the left and above, so pieces must be built in
        // row-major order.
        AssignMask(_pieceType);

    }

    //create the correct mask according to it's position
    private void AssignMask(int _pType)
    {
        // A shared edge is copied from the neighbour with its sign flipped, so a tab always faces
        // a blank. For example, a left neighbour with y = 12 gives this piece w = -12.
        switch(_pType)
        {
                //top left corner
            case 0:
                currentMask = new Vector4(GetPieceNumber(), GetPieceNumber(), 0, 0);
                BlockCheck(true, true);
                break;
                //top line
            case 1:
                // The left piece's right edge (y) becomes this piece's left edge (w), negated.
                int _maskL = (int)allMasks[currentPiece - 1].y;
                currentMask = new Vector4(GetPieceNumber(), GetPieceNumber(), 0, _maskL * -1);
                BlockCheck(true, true);
                break;
                //top right corner
            case 2:
                _maskL = (int)allMasks[currentPiece -1].y;
                currentMask = new Vector4(GetPieceNumber(), 0, 0, _maskL * -1);
                BlockCheck(true, false);
                break;
                //left side
            case 3:   
                // The upper piece's bottom edge (x) becomes this piece's top edge (z), negated.
                int _maskU = (int)allMasks[currentPiece - _numPiecesX].x;
                currentMask = new Vector4(GetPieceNumber(), GetPieceNumber(), _maskU * -1, 0);
                BlockCheck(true, true);
                break;
                //middle piece
            case 4:
                _maskL = (int)allMasks[currentPiece - 1].y;
                _maskU = (int)allMasks[currentPiece - _numPiecesX].x;
                currentMask = new Vector4(GetPieceNumber(), GetPieceNumber(), _maskU * -1, _maskL * -1);
                BlockCheck(true, true);
                break;
                //right side
            case 5:
                _maskL = (int)allMasks[currentPiece -1].y;
                _maskU = (int)allMasks[currentPiece - _numPiecesX].x;
                currentMask = new Vector4(GetPieceNumber(), 0, _maskU * -1, _maskL * -1);
                BlockCheck(true, false);
                break;
                //bottom left corner
            case 6:   
                _maskU = (int)allMasks[currentPiece -_numPiecesX].x;
                currentMask = new Vector4(0, GetPieceNumber(), _maskU * -1, 0);
                BlockCheck(false, true);
                break;
                //bottom line
            case 7:
                _maskL = (int)allMasks[currentPiece -1].y;
                _maskU = (int)allMasks[currentPiece - _numPiecesX].x;
                currentMask = new Vector4(0, GetPieceNumber(), _maskU * -1, _maskL * -1);
                BlockCheck(false, true);
                break;
                //bottom right corner
            case 8:
                _maskL = (int)allMasks[currentPiece -1].y;
                _maskU = (int)allMasks[currentPiece - _numPiecesX].x;
                currentMask = new Vector4(0, 0, _maskU * -1, _maskL * -1);
                // No BlockCheck runs here, because both free edges are borders and nothing is
                // random.
                break;
            default:
                currentMask = new Vector4(0, 0, 0, 0);
                Debug.Log("Error: puzzle piece mask not set.");
                break;
        }
    }

    //create the mask
    private int GetPieceNumber()
    {
        //we want to create a negitive or positive mask, flip a coin to find out
        int _nORp = Random.Range(0,2);

        if(_nORp == 0)
        {
            // Range with ints excludes the upper bound, so the result is -26..-4 here and 3..25
            // below. The value is never 0, so 0 can only mean a border.
            return Random.Range(-26, -3);
        }
        else
        {
            return Random.Range(3, 26);
        }
    }

    //these functions and variables will check the masks for exceptions and block them from happening
    //there are 3 types of exceptions, Simple, Characterization, and Custom. Custom masks can be added at will
    //and the other two will track as well, but they are a little more crutial so use caution when making alterations
    private void BlockCheck(bool xMask, bool yMask)
    {
        //if no exceptions have been found the debug value tracker will reset
        if(SimpleBlock(xMask, yMask) == true)
        {
            // The three checks are tried in sequence. A later check runs only when the earlier
            // ones pass.
            if(CharacterizationBlock(xMask, yMask) == true)
            {
                if(CustomBlock(xMask, yMask) == true)
                {
                    // Resetting redoCount here lets the next piece start fresh even when this call
                    // came from a retry.
                    redoCount = 0;
                    redo = false;
                }
                //if an exeption has been found ask for a redo
                else
                {
                    redo = true;
                }
            }
            else
            {
                redo = true;
            }
        }
        else
        {
            redo = true;
        }
    }

    //simple block checks to see that no two numbers are the same
    private bool SimpleBlock(bool xMask, bool yMask)
    {
        bool _exception;

        //check the y mask
        if(yMask)
        {
            do
            {
                //if the y mask is the same as x, z, or w mask, then create a new y mask
                if (currentMask.y == currentMask.x || currentMask.y == currentMask.z || currentMask.y == currentMask.w)
                {
                    // The redraw repeats until y differs from the other three components.
                    // Components equal to 0 also count as matches.
                    currentMask.y = GetPieceNumber();
                    _exception = true;
                }
                else
                {
                    _exception = false;
                }
            } while (_exception);
        }

        //check the x mask
        if (xMask)
        {
            do
            {
                //if the x mask is the same as the y, z, or w mask, create a new x mask
                if (currentMask.x == currentMask.y || currentMask.x == currentMask.z || currentMask.x == currentMask.w)
                {
                    currentMask.x = GetPieceNumber();
                    _exception = true;
                }
                else
                {
                    _exception = false;
                }
            } while (_exception);
        }
        // This check always passes, because it fixes duplicates in place instead of asking for a
        // redo.
        return true;
        
    }

    //characterization block checks to make sure we don't have to many of one character in a row
    private bool CharacterizationBlock(bool xMask, bool yMask)
    {
        //find out what characterization type this mask is
        MaskTypes();


        //check the x mask
        if(xMask && currentMask.x < 0)
        {
            //if all numbers to the right are neg, lets make new ones
            if(xType == "right" && yType == "right" && currentMask.y < 0)
            {
                GetNewXR();
            }

            //if all numbers to the left are neg, lets make new ones
            if(currentMask.x < 0 && xType == "left" && wType == "right" && currentMask.w < 0 ||
                currentMask.x < 0 && xType == "left" && wType == "left" && currentMask.w < 0)
            {
                GetNewXL();
            }

            //if all numbers above and to the sides are neg, lets make new ones
            if (currentMask.x < 0 && xType == "midLong" && zType == "midLong"
                && currentMask.z < 0)
            {
                GetNewXML();
            }
        }

        //check the y mask
        if(yMask && currentMask.y < 0)
        {
            //if all numbers above and left are negitive lets make new ones
            if (yType == "left" && zType == "left" && currentMask.z < 0 ||
                yType == "left" && zType == "right" && currentMask.z < 0)
            {
                GetNewYR();
            }

            //if all numbers above and left are negitive lets make new ones
            if (currentMask.y < 0 && yType == "midLong" && wType == "midLong" && currentMask.w < 0)
            {
                GetNewYML();
            }
        }

        //now that we have checked those let's check the optional masks

        //if both of the masks have been filled in
        if (currentMask.z != 0 && currentMask.w != 0)
        {
            //if z and w are the same number we need to get a new mask. this fails the CreateAPiece
            //method, so we need to make sure we get another mask
            if (currentMask.z == currentMask.w)
            {
                // Lowering currentPiece here means the store and increment in CreateMasks
                // overwrite the previous slot and then rebuild this piece.
                currentPiece -= 1;
                return false;
            }

            //if z and w are the same characterization on the left or right side, get a new mask
            if ((zType == "left" && wType == "left") || (zType == "right" && wType == "right"))
            {
                currentPiece -= 1;
                return false;
            }
        }

        //all is as it should be!
        return true;
    }

    //for right characters, if it fails get a new left character
    private void GetNewXR()
    {
        // With three or more blanks already, flipping x to a tab lowers the count instead of
        // choosing another blank.
        if (CountNeg() >= 3)
        {
            currentMask.x *= -1;
        }
        else if (currentMask.w > 0 || currentMask.w < 0 && wType != "right" && wType != "midLong")
        {
            // The new value comes straight from charL, so it skips the distinct-value check that
            // SimpleBlock made earlier.
            currentMask.x = -1 * charL[Random.Range(0, charL.Length)];
        }
        else
        {
            currentMask.x *= -1;
        }
    }

    //for left characters, if it fails get a new right character
    private void GetNewXL()
    {
        if (CountNeg() >= 3)
        {
            currentMask.x *= -1;
        }
        else if (currentMask.y > 0 || currentMask.y < 0 && yType != "left" && yType != "midLong")
        {
            currentMask.x = -1 * charR[Random.Range(0, charR.Length)];
        }
        else
        {
            currentMask.x *= -1;
        }
    }

    //for mid long characters, if it fails give it a right or left character
    private void GetNewXML()
    {
        if (CountNeg() >= 3)
        {
            currentMask.x *= -1;
        }
        else if (currentMask.w > 0 || currentMask.w < 0 && wType != "right" && wType != "midLong")
        {
            currentMask.x = -1 * charL[Random.Range(0, charL.Length)];
        }
        else if (currentMask.y > 0 || currentMask.y < 0 && yType != "left" && yType != "midLong")
        {
            currentMask.x = -1 * charR[Random.Range(0, charR.Length)];
        }
        else
        {
            currentMask.x *= -1;
        }
    }

    //for right characters, if it fails give it a left
    private void GetNewYR()
    {
        if (CountNeg() >= 3)
        {
            currentMask.y *= -1;
        }
        else if (currentMask.x > 0 || currentMask.x < 0 && xType != "right" && xType != "midLong")
        {
            currentMask.y = -1 * charL[Random.Range(0, charL.Length)];
        }
        else
        {
            currentMask.y *= -1;
        }
    }

    //for long characters, if it fails give it a right or left
    private void GetNewYML()
    {
        if (CountNeg() >= 3)
        {
            currentMask.y *= -1;
        }
        else if (currentMask.x > 0 || currentMask.x < 0 && xType != "right" && xType != "midLong")
        {
            currentMask.y = -1 * charL[Random.Range(0, charL.Length)];
        }
        else if (currentMask.z > 0 || currentMask.z < 0 && zType != "left" && zType != "midLong")
        {
            currentMask.y = -1 * charR[Random.Range(0, charR.Length)];
        }
        else
        {
            currentMask.y *= -1;
        }
    }

    //count how many negitive characters exist in the mask
    private int CountNeg()
    {
        // Only negative components are counted. Border zeros are not counted.
        int _neg = 0;

        if(currentMask.x < 0)
        {
            ++_neg;
        }

        if(currentMask.y < 0)
        {
            ++_neg;
        }
        if(currentMask.z < 0)
        {
            ++_neg;
        }
        if(currentMask.w < 0)
        {
            ++_neg;
        }

        return _neg;
    }

    //these are all the different characterizations for the different numbers
    private void MakeCharacterizations()
    {
        // A value outside these tables makes FindType log an error. GetPieceNumber can produce
        // 4..25 in magnitude, and each of those is listed here.
        charL = new int[]{
                    4, 5, 9,
            11, 14, 19, 21
        };

        charMs = new int[]{
            13, 15, 16, 17,
            18, 23, 24, 25, 26
            };

        charMl = new int[]{
            7, 8
        };

        charR = new int[]{
                    3, 6, 10,
            12, 20, 22
        };

    }




    //Custom Block checks for custom bad masks, to stop them from happening
    private bool CustomBlock(bool xMask, bool yMask)
    {
        for (int i = 0; i < badMasksToRight.Length; i++)
        {
            if (currentMask.x == badMasksToRight[i].x && currentMask.y == badMasksToRight[i].y)
            {
                return false;
            }
        }
        for (int i = 0; i < badMasksToRight.Length; i++)
        {
            if (currentMask.y == badMasksToRight[i].x && currentMask.z == badMasksToRight[i].y)
            {
                return false;
            }
        }
        for (int i = 0; i < badMasksToRight.Length; i++)
        {
            if (currentMask.z == badMasksToRight[i].x && currentMask.w == badMasksToRight[i].y)
            {
                // Only the z/w pair also steps currentPiece back. Both values came from
                // neighbours, so redrawing x and y cannot fix it.
                currentPiece -= 1;
                return false;
            }
        }
        for (int i = 0; i < badMasksToRight.Length; i++)
        {
            if (currentMask.w == badMasksToRight[i].x && currentMask.x == badMasksToRight[i].y)
            {
                return false;
            }
        }
        //code here for across options
        if (currentMask.x != 0 && currentMask.z != 0)
        {
            for (int i = 0; i < badMasksAcross.Length; i++)
            {
                if (currentMask.x == badMasksAcross[i].x && currentMask.z == badMasksAcross[i].y)
                {
                    return false;
                }
            }
        }
        if (currentMask.y != 0 && currentMask.w != 0)
        {
            for (int i = 0; i < badMasksAcross.Length; i++)
            {
                if (currentMask.y == badMasksAcross[i].x && currentMask.w == badMasksAcross[i].y)
                {
                    return false;
                }
            }
        }
        return true;
    }

    private void MakeBadMasks()
    {
        badMasksToRight = new Vector2[]{
        new Vector2(24, 23), new Vector2(24, 12), new Vector2(24, 10), new Vector2(24, 9), new Vector2(24, -17), new Vector2(24, -20), new Vector2(24, -21),
        new Vector2(23, 24), new Vector2(23, 5), new Vector2(23, -21), new Vector2(23, -3),
        new Vector2(15, 24), new Vector2(16, 24), new Vector2(15, 23), new Vector2(15, -21),
        new Vector2(10, -20), new Vector2(10, -17),
        new Vector2(9, -22), new Vector2(9, -20),
        new Vector2(8, 23), new Vector2(8, 15), new Vector2(8, -9), new Vector2(8, -21),
        new Vector2(4, -18), new Vector2(3, -18), new Vector2(0, -7), new Vector2(-7, 0),
        new Vector2(7, 0), new Vector2(0, 7), new Vector2(0, -8), new Vector2(-8, 0), new Vector2(8, 0), new Vector2(0, 8),
        new Vector2(-7, 24), new Vector2(-7, -9), new Vector2(-7, -10), new Vector2(-9, -8), new Vector2(-9, -10),
        new Vector2(-9, -19), new Vector2(-9, -22), new Vector2(-9, 23), new Vector2(-10, 24),
        new Vector2(-10, 7), new Vector2(-10, 8), new Vector2(-17, 23), new Vector2(-17, 24),
        new Vector2(-18, 15), new Vector2(-18, 3), new Vector2(-18, 4), new Vector2(-18, -15), new Vector2(-18, 23), new Vector2(-18, -21),
        new Vector2(-19, -7), new Vector2(-20, 24), new Vector2(-20, 10), new Vector2(-20, -14),
        new Vector2(-21, 24), new Vector2(-21, 15), new Vector2(-21, -8), new Vector2(-21, 10), new Vector2(-21, -13), new Vector2(-21, -20),
        new Vector2(-21, -23), new Vector2(-22, -8), new Vector2(-22, -23), new Vector2(-22, -26),
        new Vector2(-25, -6)
        };

        badMasksAcross = new Vector2[]{
        new Vector2(0,0), new Vector2(0,0)
        };
    }

    private void MaskTypes()
    {
        // Labels use the absolute value, so a tab and a blank of the same number share a label.
        xType = FindType((int)Mathf.Abs(currentMask.x));
        yType = FindType((int)Mathf.Abs(currentMask.y));
        zType = FindType((int)Mathf.Abs(currentMask.z));
        wType = FindType((int)Mathf.Abs(currentMask.w));
    }

    private string FindType(int _mask)
    {

        if (_mask == 0)
        {

            return "none";
        }

        for (int i = 0; i < charL.Length; i++)
        {
            if (charL[i] == _mask)
            {
                return "left";
            }
        }
        for (int i = 0; i < charMl.Length; i++)
        {
            if (charMl[i] == _mask)
            {
                return "midLong";
            }
        }
        for (int i = 0; i < charR.Length; i++)
        {
            if (charR[i] == _mask)
            {
                return "right";
            }
        }
        for (int i = 0; i < charMs.Length; i++)
        {
            if (charMs[i] == _mask)
            {
                // Mid-short values are labelled "right" as well, so they take part in the
                // right-hand checks.
                return "right";
            }
        }

        Debug.Log("CreateAllMasks error: on piece type mask" + _mask);
        // This fallback label is reached only for a non-zero value missing from every table.
        return "midShort";


    }

}
