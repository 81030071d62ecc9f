/*
 * Test buttons that show an interstitial or a reward ad, using the input field's text as the id.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdsButtonTest : MonoBehaviour {

	public AdsManager manager;
	public InputField inputField;

	public void ShowIns(){
		manager.ShowIntersitialAd(inputField.text);
	}

	public void ShowReward(){
		manager.ShowRewardAd(inputField.text, PushEventButton.AdButton.NONE, string.Empty);
	}
}
