using UnityEngine;

public class SidePanel : MonoBehaviour {

	/// <summary>
	/// LEFT is 0 and RIGHT is 1.
	/// </summary>
	public enum Side{
		LEFT=0,
		RIGHT=1
	}
	public Side side;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
