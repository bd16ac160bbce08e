using UnityEngine;

public class RandomizeSlider : MonoBehaviour {
	
    //holds the randomized position
    private int[] randomSliderPieces;
    private int numberPieces;

    //creates and updates a new randomized order of pieces
    public int[] RandomizeSliderPieces(int _numPiecesX, int _numPiecesY)
    {
        //get number of pieces
        numberPieces = _numPiecesX * _numPiecesY;

        //initialize array with that number
        randomSliderPieces = new int[numberPieces];

        //create array of random pieces
        for (int i = 0; i < numberPieces; i++)
        {
            // Every value starts at 30 or more, above the threshold of 29 below. The output
            // indices are all below 30 only while the board has at most 30 pieces.
            randomSliderPieces[i] = Random.Range(30, 2000000000);
        }

        int _high;
        int _highPos = 0;

        //randomize the random pieces
        for (int i = 0; i < numberPieces; i++)
        {
            // Each pass finds the largest value still above 29 and replaces it with the rank i.
            // Ties keep the first position found, and no check is made for duplicate values.
            _high = 29;

            for (int j = 0; j < numberPieces; j++)
            {
                if (randomSliderPieces[j] > _high)
                {
                    _high = randomSliderPieces[j];
                    _highPos = j;
                }
            }

            // If no value is above 29, _highPos still holds the previous position, which gets
            // overwritten.
            randomSliderPieces[_highPos] = i;
        }

        return randomSliderPieces;
    }
}
