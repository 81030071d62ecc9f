using UnityEngine;

public class AddRenderCamera2Canvas : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	    // Camera.main is null when no active camera is tagged MainCamera.
	    this.GetComponent<Canvas>().worldCamera = Camera.main;
	}
}
