/*
 * Hides this badge by scaling it to zero unless the PlayerPrefs string saved under its parent's
 * name is "completed".
 */
using UnityEngine;

public class PuzzleCompleteBadge : MonoBehaviour 
{
	void Start () 
	{
        if (PlayerPrefs.GetString(transform.parent.gameObject.name).Equals("completed"))
            return;
        

        transform.localScale = Vector3.zero;
	}
}
