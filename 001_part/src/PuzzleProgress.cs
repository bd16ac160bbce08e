/*
 * Tracks which board slots are filled for a puzzle of x*y pieces read from PlayerPrefs, and when
 * every slot is filled plays the finish sequence. That shows the full image over the board, plays
 * a sound, marks the level completed, opens the next level and deletes the save a second later.
 * bfinished is reset in Start and read by Piece to stop saving.
 */
using UnityEngine;
using System.Collections;

public class PuzzleProgress : MonoBehaviour {
    public Transform board;
    public Transform fullImageEnd;
    public bool[] boardPieces;
    public static bool bfinished = false;
    public GUITexture finishDialog;
    public GameObject finished;
    private LoadToBlack ltb;
    public Vector3 heightForLockTotal = Vector3.up;
    public float heightForLockIncrement = .25f;

	void Start() {
        bfinished = false;
        int x = PlayerPrefs.GetInt("SetPuzzleSizeX");
        int y = PlayerPrefs.GetInt("SetPuzzleSizeY");
        boardPieces = new bool[x * y];
	}

    /// <summary>
    /// _num must be in 0 to x*y-1; the scan returns at the first empty slot, so PuzzleDone starts
    /// only when all are set.
    /// </summary>
    public void NewPieceLockedIn(int _num) {
        boardPieces[_num] = true;
		foreach (bool b in boardPieces) {
			if (!b) {
				return;
			}
		}
		StartCoroutine(PuzzleDone());
    }
    
    public Vector3 HeightForLock() {
        // Each call raises the height by the increment and zeroes x and z: from 1, calls return
        // 1.25, then 1.5.
        heightForLockTotal = new Vector3(0f, heightForLockTotal.y + heightForLockIncrement, 0f);
        return heightForLockTotal;
    }
    IEnumerator PuzzleDone() {
        ltb = PuzzleControls.instance.ltb;
        bfinished = true;
        fullImageEnd.gameObject.active = true;
        fullImageEnd.position = new Vector3(board.position.x, fullImageEnd.position.y, board.position.z);
        // The image takes the board's x,z position and world size, keeping its own height.
        fullImageEnd.localScale = new Vector3(board.lossyScale.x, 1, board.lossyScale.z);
		fullImageEnd.SendMessage("Appear");
        finished.SendMessage("Appear");
        ltb.PlayOneShot(ltb.oneShots[4]); 
        yield return new WaitForSeconds(2.1f);
		PlayerPrefs.SetString(PlayerPrefs.GetString("Level"), "completed");
        UnlockNextImage();
        StartCoroutine(DelSave());
    }
	IEnumerator DelSave() {
		yield return new WaitForSeconds(1f);
		SaveState.DeleteSave();
	}
	
	void UnlockNextImage() {
		string _level = PlayerPrefs.GetString("Level");
		if(_level.Length < 5) {
			print("'" + _level + "'");
		}
			
		// The level string holds a three-letter type, F or M, and a digit: "xyzF2" opens "xyzM2",
		// "xyzM2" opens "xyzF3", and M5 opens nothing.
		string _levelType = _level.Substring(0, 3);
        string _levelGender = _level.Substring(3, 1);
        string _levelNum = _level.Substring(4, 1);
		if (_levelNum.Equals("5") && _levelGender.Equals("M")) {
			return;
		}
		if (_levelGender.Equals("F")) {
			// Only a level still marked "closed" is changed.
			if (PlayerPrefs.GetString(_levelType + "M" + _levelNum).Equals("closed")) {
				PlayerPrefs.SetString(_levelType + "M" + _levelNum, "available");
			}
			return;
		}
		if (_levelGender.Equals("M")) {
			if (PlayerPrefs.GetString(_levelType + "F" + (System.Convert.ToInt32(_levelNum) + 1)).Equals("closed")) {
				PlayerPrefs.SetString(_levelType + "F" + (System.Convert.ToInt32(_levelNum) + 1) , "available");
			}
			return;
		}
	}
}
