/*
 * Panel that gives out up to count rewards, shows how many remain and picks the push button's ad
 * type from that count. When the count reaches zero, the panel hides, and OnDisable then plays the
 * last music and opens the home particle system.
 */
using UnityEngine;
using UnityEngine.UI;

public class WelcomeBackPanel : MonoBehaviour
{

    public Text text;
    public PushEventButton pushEventButton;
    public AdsEvent adsEvent;
    public int count = 3;

    void Awake()
    {
        AdsEvent.welcomeBackPanel = this;
        pushEventButton.ad = PushEventButton.AdType.ad503;
        adsEvent.addStr2Button = count.ToString();
        text.text = count.ToString();
    }

    void OnDisable()
    {
        Facade.Instance.PlayLastMusic();
        Facade.Instance.OpenHomePartcilSysytem();
    }

    public void OnGiven()
    {
      
        // The ad type comes from the count before the decrement: 3 gives ad503, 2 gives ad502, and
        // 1 or any other value gives ad501.
        if(count == 3)
        {
            pushEventButton.ad = PushEventButton.AdType.ad503;
        }
        else
        if(count == 2)
        {
            pushEventButton.ad = PushEventButton.AdType.ad502;
        }
        else
        {
            pushEventButton.ad = PushEventButton.AdType.ad501;
        }

        count--;
        adsEvent.addStr2Button = count.ToString();
        text.text = count.ToString();
        if (count == 0)
        {
            gameObject.SetActive(false);
         }
    }
}
