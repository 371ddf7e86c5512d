using UnityEngine;

public class LoadGameLevel : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Loads scene index 2 as soon as this object starts.
		Application.LoadLevel(2);
	}
}
