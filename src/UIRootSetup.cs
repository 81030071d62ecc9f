/*
 * Awake caches the original RectTransform offsets, and Start insets the rect by 88 units at top
 * and bottom when the local flag is set. Because it works from the cached values, calling the
 * public Start again does not shrink the rect twice.
 */
using UnityEngine;
public class UIRootSetup : MonoBehaviour
{
    private Vector2 minOffset, maxOffset;
    public float offset = 88f;
    private void Awake()
    {
        RectTransform rt = transform as RectTransform;
        minOffset = rt.offsetMin;
        maxOffset = rt.offsetMax;
    }
    // Use this for initialization
    public void Start ()
    {
        // Overwrites any offset value set in the Inspector.
        offset = 88f;
        bool isIPhoneX = false;
        string deviceModel = SystemInfo.deviceModel;
        if (isIPhoneX)
        {
            RectTransform rt = transform as RectTransform;
            rt.offsetMin = new Vector2(minOffset.x, minOffset.y + offset);
            rt.offsetMax = new Vector2(maxOffset.x, maxOffset.y - offset);
        }
    }
}
