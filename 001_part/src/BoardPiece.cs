/*
 * Board slot that keeps its grid index and reports it to the PuzzleController object's
 * PuzzleProgress when a piece locks in.
 */
using UnityEngine;

public class BoardPiece : MonoBehaviour {
	
	public int boardPieceNumber;
	PuzzleProgress puzzleProgressScript;
	
	// Use this for initialization
	void Start () {
		puzzleProgressScript = GameObject.Find("PuzzleController").GetComponent<PuzzleProgress>();
	}
	
	void SetNumber(int _int)
	{
		boardPieceNumber = _int;
	}
	
	public void PieceLockedIn()
	{
		puzzleProgressScript.NewPieceLockedIn(boardPieceNumber);
	}
}
