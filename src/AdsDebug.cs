/*
 * Ten taps, each within 0.3 seconds of the one before, open the SDK's reward or interstitial debug
 * view depending on reward. A slower tap restarts the count at one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Polymer;

public class AdsDebug : MonoBehaviour,IPointerDownHandler {
    
    public int count;
	float finalTime;
	public bool reward=true;

	#region IPointerDownHandler implementation
	public void OnPointerDown (PointerEventData eventData)
	{
		if (Time.time-finalTime<0.3f) {
			count++;
		} else {
			count = 1;
		}
		finalTime = Time.time;
		if (count==10) {
			if (reward) {
				PolyBaseApi.showRewardDebugView();
			} else {
				PolyBaseApi.showInterstitialDebugView();
			}
			count = 0;
			Debug.Log("打开广告调试");
		}
	}

	void OnEnable(){
		count = 0;
	}
	#endregion
}
