/*
 * Init configures and starts AppsFlyer tracking, then keeps this GameObject alive across scene
 * loads.
 */
using UnityEngine;

public class AppsFlyerSetup : MonoBehaviour {
	public void Init(){
		AppsFlyer.setAppsFlyerKey ("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.setAppID ("YOUR_APP_ID");
		AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY" ,"AppsFlyerTrackerCallbacks");
		DontDestroyOnLoad(this.gameObject);
	}
}
