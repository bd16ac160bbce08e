/*
 * Makes square corner regions of a puzzle piece texture fully transparent. ClearSingleCorner uses
 * the piece type to choose which corners to blank, writes a block of default colors over each one,
 * and uploads the result with a single Apply(false). The texture is changed in place and returned.
 */
using UnityEngine;

public class ClearCorner : MonoBehaviour
{
	Color[] ClearColor;
	/// <summary>
	/// Never assigned, so it stays 0 and every write targets the full-size level.
	/// </summary>
	int mip;

	public Texture2D ClearSingleCorner (Texture2D pieceImg, int pieceType, Vector2 pieceLength, Vector2 overlap)
	{
		// Default Color is (0,0,0,0), which is transparent. Both sides of the square use
		// overlap.x, so overlap.x = 20 gives 400 entries and 20 by 20 blocks; overlap.y is not
		// read.
		ClearColor = new Color[(int)overlap.x * (int)overlap.x];

		// Each block corner sits at 0, at pieceLength, or at pieceLength plus overlap.x, and every
		// block must fit inside the texture. Case 4 clears four corners, cases 1, 3, 5 and 7 clear
		// two, and cases 0, 2, 6 and 8 clear one; any other type only logs.
		switch (pieceType) {
		case 0:
			pieceImg.SetPixels ((int)pieceLength.x, (int)pieceLength.y, (int)overlap.x, (int)overlap.x, ClearColor, mip);
			pieceImg.Apply (false);
			break;

		case 1:
			pieceImg.SetPixels (0, (int)pieceLength.y, (int)overlap.x, (int)overlap.x, ClearColor, mip);
			pieceImg.SetPixels ((int)pieceLength.x + (int)overlap.x, (int)pieceLength.y, (int)overlap.x, (int)overlap.x, ClearColor, mip);
			pieceImg.Apply (false);
			break;

		case 2:
			pieceImg.SetPixels (0, (int)pieceLength.y, (int)overlap.x, (int)overlap.x, ClearColor, mip);
			pieceImg.Apply (false);
			break;

		case 3:
			pieceImg.SetPixels ((int)pieceLength.x, 0, (int)overlap.x, (int)overlap.x, ClearColor, mip);
			pieceImg.SetPixels ((int)pieceLength.x, (int)pieceLength.y + (int)overlap.x, (int)overlap.x, (int)overlap.x, ClearColor, mip);
			pieceImg.Apply (false);
			break;

		case 4:
			pieceImg.SetPixels (0, 0, (int)overlap.x, (int)overlap.x, ClearColor, mip);
			pieceImg.SetPixels ((int)pieceLength.x + (int)overlap.x, 0, (int)overlap.x, (int)overlap.x, ClearColor, mip);
			pieceImg.SetPixels (0, (int)pieceLength.y + (int)overlap.x, (int)overlap.x, (int)overlap.x, ClearColor, mip);
			pieceImg.SetPixels ((int)pieceLength.x + (int)overlap.x, (int)pieceLength.y + (int)overlap.x, (int)overlap.x, (int)overlap.x, ClearColor, mip);
			pieceImg.Apply (false);
			break;
		case 5:
			pieceImg.SetPixels (0, 0, (int)overlap.x, (int)overlap.x, ClearColor, mip);
			pieceImg.SetPixels (0, (int)pieceLength.y + (int)overlap.x, (int)overlap.x, (int)overlap.x, ClearColor, mip);
			pieceImg.Apply (false);
			break;
		case 6:
			pieceImg.SetPixels ((int)pieceLength.x, 0, (int)overlap.x, (int)overlap.x, ClearColor, mip);
			pieceImg.Apply (false);
			break;
		case 7:
			pieceImg.SetPixels (0, 0, (int)overlap.x, (int)overlap.x, ClearColor, mip);
			pieceImg.SetPixels ((int)pieceLength.x + (int)overlap.x, 0, (int)overlap.x, (int)overlap.x, ClearColor, mip);
			pieceImg.Apply (false);
			break;
		case 8:
			pieceImg.SetPixels (0, 0, (int)overlap.x, (int)overlap.x, ClearColor, mip);
			pieceImg.Apply (false);
			break;
		default:
			Debug.Log ("Error: puzzle piece clearCorner.");
			break;
		}
		return pieceImg;
	}
}
