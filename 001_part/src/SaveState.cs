/*
 * Keeps puzzle progress in PlayerPrefs. Each piece's parent name and world position are stored
 * under keys ending in the piece number, and "HasSave" holds the CurrentImage value as the save
 * marker. Load moves a piece to its stored position and reports whether its stored parent was
 * named "PieceParent". Check HasPiece first, because GetPos cannot parse a missing or blank entry.
 */
using UnityEngine;
using System.Globalization;

public class SaveState : MonoBehaviour {

	public static bool hasSaveState{
		get{
			// False when the key is absent or blank, so a save made while CurrentImage is empty
			// does not count.
			return PlayerPrefs.HasKey("HasSave") && !string.IsNullOrEmpty(PlayerPrefs.GetString("HasSave"));
		}
	}
	
	public static void Save(Piece p){
		PlayerPrefs.SetString("HasSave", PlayerPrefs.GetString("CurrentImage"));
		PlayerPrefs.SetString("Parent_" + p.pieceNum.ToString(), p.transform.parent == null ? string.Empty : p.transform.parent.name);
		// Written as "(x, y, z)" in full and in the invariant culture; GetPos parses that text back.
		Vector3 pos = p.transform.position;
		PlayerPrefs.SetString("Pos_" + p.pieceNum.ToString(), string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", pos.x, pos.y, pos.z));
	}
	
	public static void DeleteSave(){
		int xOpt = PlayerPrefs.GetInt("SetPuzzleSizeX");
		int yOpt = PlayerPrefs.GetInt("SetPuzzleSizeY");
		int piecesCount = xOpt * yOpt;
		// Piece keys run from 0 to X*Y-1 of the stored size; Pos_ entries are blanked rather than
		// deleted, and HasPiece treats a blank entry as no save.
		for(int i = 0; i < piecesCount; i++){
			PlayerPrefs.SetString("Parent_" + i.ToString(), string.Empty);
			PlayerPrefs.DeleteKey("Parent_" + i.ToString());
			PlayerPrefs.SetString("Pos_" + i.ToString(), string.Empty);
		}
		PlayerPrefs.SetString("HasSave", string.Empty);
		PlayerPrefs.DeleteKey("HasSave");
	}
	
	public static bool Load(Piece p){
		p.transform.position = SaveState.GetPos(p);
		string pa = SaveState.GetParent(p);
		return pa == "PieceParent";
	}

    public static string GetParent(Piece p)
    {
        return PlayerPrefs.GetString("Parent_" + p.pieceNum.ToString());
    }
	
	public static Vector3 GetPos(Piece p){
		char[] delims = new char[]{','};
		// For example, "(1.5, -2, 0)" becomes "1.5", " -2" and " 0", and float.Parse accepts the
		// leading spaces.
		string[] vals = PlayerPrefs.GetString("Pos_" + p.pieceNum.ToString()).Replace("(", string.Empty).Replace(")", string.Empty).Split(delims);
		return new Vector3(float.Parse(vals[0], CultureInfo.InvariantCulture), float.Parse(vals[1], CultureInfo.InvariantCulture), float.Parse(vals[2], CultureInfo.InvariantCulture));
	}
	
	public static bool HasPiece(Piece p){
		return PlayerPrefs.HasKey("Pos_" + p.pieceNum.ToString()) && !string.IsNullOrEmpty(PlayerPrefs.GetString("Pos_" + p.pieceNum.ToString()));
	}
}
