using UnityEngine;

/// <summary>
/// Placed in the "Quit" scene so loading that scene closes the application.
/// </summary>
public class Quit : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Application.Quit ();
	}
}
