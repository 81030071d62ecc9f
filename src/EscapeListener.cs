using UnityEngine;
using UnityEngine.Events;

public class EscapeListener : MonoBehaviour {
    public UnityEvent action;
	
	// Update is called once per frame
	void Update () {
        // On Android the back key reports as Escape; fires once per press.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log(11);
            action.Invoke();
        }
	}
}
