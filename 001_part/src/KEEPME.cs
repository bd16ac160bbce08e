/*
 * Keeps this object alive across scene loads from Awake onward.
 */
using UnityEngine;

public class KEEPME : MonoBehaviour {
    	
	void Awake () 
	{
		DontDestroyOnLoad(this);
	}
	
}
