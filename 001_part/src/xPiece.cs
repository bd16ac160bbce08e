/*
 * Holds one puzzle piece's state; free and inSlider start true, every other field its default.
 */
using UnityEngine;

public class xPiece{
    public bool free = true;
    public bool inSlider = true;
    public int pieceNum;
    public int pieceType;
    public Vector4 masks;
    public Vector4 connsG;
    public Transform piece;
    public bool targeted;
    public bool pickUpInSlider;
    public Vector3 lockCoords;
	public xPiece(){
	
	}
}
