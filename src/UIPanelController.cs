/*
 * Provides one public method that writes a fixed number to the Unity console.
 */
using UnityEngine;

public class UIPanelController: MonoBehaviour {

    public void DebugLog2()
    {
       
        Debug.Log(233);
    }

}
