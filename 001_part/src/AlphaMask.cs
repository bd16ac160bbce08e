/*
 * Cuts a puzzle piece's outline into the alpha channel of its texture, one edge at a time. SetMask
 * uses the piece type to choose which entries of masks apply and at which pixel offset, and calls
 * AMApply for each one. AMApply loads a mask texture from Resources, blends its alpha into the
 * matching block of the piece and writes the block back. The texture is changed in place and
 * returned, and it must be readable for GetPixels and SetPixels to work.
 */
using UnityEngine;

public class AlphaMask : MonoBehaviour
{
	Color[] workingColors;
	/// <summary>
	/// Only pixels at least this opaque take the mask's alpha; pixels already faded by an earlier
	/// edge keep their own alpha.
	/// </summary>
	float changedAlphaCutOff = .9f;
	/// <summary>
	/// After masking, any alpha at or below this becomes 0. On an opaque pixel, a mask alpha of 0.7
	/// stays 0.7, but its inverse of 0.3 is cleared.
	/// </summary>
	float minimumAlphaCutOff = .6f;
	Texture2D maskImg;
	Color[] maskColors;
	Texture2D pieceImg;
	int mip;

	/// <summary>
	/// Each part of masks drives one edge. x uses Top, or Bottom when negative; y uses Right, or
	/// Left; z uses Bottom, or Top; w uses Left, or Right. A negative value also makes AMApply
	/// invert the mask, and its absolute value names the file, so masks.x = -3 loads Masks/Bottom/3
	/// inverted.
	/// </summary>
	public Texture2D SetMask (Texture2D _pieceImg, int pieceType, Vector2 pieceLength, Vector2 overlap, Vector4 masks)
	{

		pieceImg = _pieceImg;
	
		workingColors = new Color[(int)(pieceLength.x * pieceLength.y)];
		maskColors = new Color[(int)(pieceLength.x * pieceLength.y)];

		// Case 4 applies all four edges and the other cases apply two or three. Any other type
		// leaves the texture unchanged.
		switch (pieceType) {
		case 0:
	
			if (masks.x < 0) {
				AMApply (0, overlap.y, "Bottom", (int)masks.x);
			} else {
				AMApply (0, overlap.y, "Top", (int)masks.x);
			}

			if (masks.y < 0) {
				AMApply (overlap.x, 0, "Left", (int)masks.y);
			} else {
				AMApply (overlap.x, 0, "Right", (int)masks.y);
			}
		
			// All edges of the piece are uploaded with this one Apply; false leaves the mipmap
			// levels unrebuilt.
			pieceImg.Apply (false);
			break;

		case 1:
			if (masks.w < 0) {
				AMApply (0, 0, "Right", (int)masks.w);
			} else {
				AMApply (0, 0, "Left", (int)masks.w);
			}

			if (masks.x < 0) {
				AMApply (overlap.x, overlap.y, "Bottom", (int)masks.x);
			} else {
				AMApply (overlap.x, overlap.y, "Top", (int)masks.x);
			}
		
			if (masks.y < 0) {
				AMApply (overlap.x * 2, 0, "Left", (int)masks.y);
			} else {
				AMApply (overlap.x * 2, 0, "Right", (int)masks.y);
			}

			pieceImg.Apply (false);
			break;

		case 2:

			if (masks.w < 0) {
				AMApply (0, 0, "Right", (int)masks.w);
			} else {
				AMApply (0, 0, "Left", (int)masks.w);
			}
		
			if (masks.x < 0) {
				AMApply (overlap.x, overlap.y, "Bottom", (int)masks.x);
			} else {
				AMApply (overlap.x, overlap.y, "Top", (int)masks.x);
			}

			pieceImg.Apply (false);
			break;

		case 3:
		
			if (masks.x < 0) {
				AMApply (0, overlap.y * 2, "Bottom", (int)masks.x);
			} else {
				AMApply (0, overlap.y * 2, "Top", (int)masks.x);
			}
		
			if (masks.y < 0) {
				AMApply (overlap.x, overlap.y, "Left", (int)masks.y);
			} else {
				AMApply (overlap.x, overlap.y, "Right", (int)masks.y);
			}
					
			if (masks.z < 0) {
				AMApply (0, 0, "Top", (int)masks.z);
			} else {
				AMApply (0, 0, "Bottom", (int)masks.z);
			}
		
			pieceImg.Apply (false);
			break;
            case 4:
			if (masks.x < 0) {
				AMApply (overlap.x, overlap.y * 2, "Bottom", (int)masks.x);
			} else {
				AMApply (overlap.x, overlap.y * 2, "Top", (int)masks.x);
			}
		
			if (masks.y < 0) {
				AMApply (overlap.x * 2, overlap.y, "Left", (int)masks.y);
			} else {
				AMApply (overlap.x * 2, overlap.y, "Right", (int)masks.y);
			}
		
			if (masks.z < 0) {
				AMApply (overlap.x, 0, "Top", (int)masks.z);
			} else {
				AMApply (overlap.x, 0, "Bottom", (int)masks.z);
			}
			
			
			if (masks.w < 0) {
				AMApply (0, overlap.y, "Right", (int)masks.w);
			} else {
				AMApply (0, overlap.y, "Left", (int)masks.w);
			}

			
			pieceImg.Apply (false);
			break;
		case 5:
			if (masks.x < 0) {
				AMApply (overlap.x, overlap.y * 2, "Bottom", (int)masks.x);
			} else {
				AMApply (overlap.x, overlap.y * 2, "Top", (int)masks.x);
			}
						
			
			if (masks.z < 0) {
				AMApply (overlap.x, 0, "Top", (int)masks.z);
			} else {
				AMApply (overlap.x, 0, "Bottom", (int)masks.z);
			}
			
			
			if (masks.w < 0) {
				AMApply (0, overlap.y, "Right", (int)masks.w);
			} else {
				AMApply (0, overlap.y, "Left", (int)masks.w);
			}
			
		
			pieceImg.Apply (false);
			break;
            case 6:
			if (masks.y < 0) {
				AMApply (overlap.x, overlap.y, "Left", (int)masks.y);
			} else {
				AMApply (overlap.x, overlap.y, "Right", (int)masks.y);
			}
					
			if (masks.z < 0) {
				AMApply (0, 0, "Top", (int)masks.z);
			} else {
				AMApply (0, 0, "Bottom", (int)masks.z);
			}
			
			
			pieceImg.Apply (false);
			break;
		case 7:
			if (masks.y < 0) {
				AMApply (overlap.x * 2, overlap.y, "Left", (int)masks.y);
			} else {
				AMApply (overlap.x * 2, overlap.y, "Right", (int)masks.y);
			}
		
			if (masks.z < 0) {
				AMApply (overlap.x, 0, "Top", (int)masks.z);
			} else {
				AMApply (overlap.x, 0, "Bottom", (int)masks.z);
			}
			
			
			if (masks.w < 0) {
				AMApply (0, overlap.y, "Right", (int)masks.w);
			} else {
				AMApply (0, overlap.y, "Left", (int)masks.w);
			}
		
			pieceImg.Apply (false);
			break;
		case 8:
			if (masks.z < 0) {
				AMApply (overlap.x, 0, "Top", (int)masks.z);
			} else {
				AMApply (overlap.x, 0, "Bottom", (int)masks.z);
			}
			
			
			if (masks.w < 0) {
				AMApply (0, overlap.y, "Right", (int)masks.w);
			} else {
				AMApply (0, overlap.y, "Left", (int)masks.w);
			}
			
			pieceImg.Apply (false);
			break;
		default:
			Debug.Log ("Error: puzzle piece clearCorner.");
			break;
		}
		return pieceImg;
	}

	/// <summary>
	/// xx and yy give the bottom-left corner of the block, which takes the mask's size and so must
	/// fit inside the piece. If the load yields no Texture2D, the as cast gives null and reading
	/// maskImg.width throws.
	/// </summary>
	private void AMApply (float xx, float yy, string ss, int maskNumber)
	{

		maskImg = Resources.Load ("Masks/" + ss + "/" + Mathf.Abs(maskNumber)) as Texture2D;
		workingColors = pieceImg.GetPixels ((int)xx, (int)yy, maskImg.width, maskImg.height, mip);
		// Both arrays hold width times height colors in the same row order, so index i is the same
		// pixel in each.
		maskColors = maskImg.GetPixels (mip);
		// Masks can overlap. A pixel that an earlier mask zeroed sits below the cutoff and is
		// skipped, so a later mask never restores it.
		if (maskNumber < 0) {
			for (int i = 0; i < workingColors.Length; i++) {
				if (workingColors [i].a >= changedAlphaCutOff) {
					workingColors [i].a = 1 - maskColors [i].a;
				}
			}
		} else {
			for (int i = 0; i < workingColors.Length; i++) {
				if (workingColors [i].a >= changedAlphaCutOff) {
					workingColors [i].a = maskColors [i].a;
				}
			}
		}
		for (int i = 0; i < workingColors.Length; i++) {
			if (workingColors [i].a <= minimumAlphaCutOff) {
				workingColors [i].a = 0;
			}
		}
		pieceImg.SetPixels ((int)xx, (int)yy, maskImg.width, maskImg.height, workingColors, mip);
	}
}
