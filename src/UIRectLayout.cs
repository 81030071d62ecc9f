/*
 * Start can make its RectTransform taller by offset at both edges, lowering offsetMin.y and
 * raising offsetMax.y. This runs only when the local growRect flag is true, and offset 132 adds
 * 264 units.
 */
using UnityEngine;
public class UIRectLayout : MonoBehaviour
{
	public float offset = 132f;
	// Use this for initialization
	void Start ()
    {
        bool growRect = false;
        string deviceModel = SystemInfo.deviceModel;
        if (growRect)
        {
            RectTransform rt = transform as RectTransform;
            rt.offsetMin = new Vector2(rt.offsetMin.x, rt.offsetMin.y - offset);
            rt.offsetMax = new Vector2(rt.offsetMax.x, rt.offsetMax.y + offset);
        }
	}
    
}
