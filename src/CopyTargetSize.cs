/*
 * Keeps this RectTransform 100 units wider and 50 taller than target. It re-checks every frame
 * and, whenever the size changes, also moves target to anchored position (0, 75).
 */
using UnityEngine;

public class CopyTargetSize : MonoBehaviour {
    public RectTransform target;
    RectTransform myT;
    Vector2 size;

	// Use this for initialization
	void Start () {
        myT = transform as RectTransform;
        size = target.sizeDelta;
        myT.sizeDelta = size + new Vector2(100,50);
    }
	
	// Update is called once per frame
	void Update () {
        if (target.sizeDelta != size)
        {
            size = target.sizeDelta;
            myT.sizeDelta = size + new Vector2(100, 50);
            target.anchoredPosition = new Vector2(0,75);
        }
	}
}
