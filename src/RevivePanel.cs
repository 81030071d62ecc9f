/*
 * Runs a countdown while the revive panel is shown. When it runs out, the panel hides itself,
 * shows the game over panel and plays the failed sound. Its buttons revive with coins or diamonds,
 * or skip straight to game over, and each revive reports an analytics event.
 */
using UnityEngine;
using UnityEngine.UI;


//复活面板
public class RevivePanel : MonoBehaviour {
    public Text hintText;
    public Text progressText;
    public Text timeCountText;
    public GameObject continueButton;
    public GameObject continueByRewardButton;
    public GameObject continueByDiamondButton;
    public Button skipButton;

    public Image progressImage;

    public float time;
    float timeCount;
    bool stop = false;
    /// <summary>
    /// RePlay restarts the full countdown, whereas ContinuePlay only resumes from where Pause left
    /// it.
    /// </summary>
    public void RePlay()
    {
        stop = false;
        timeCount = time;
    }

    public void ContinuePlay() {
        stop = false;
    }

    public void Pause()
    {
        stop = true;
    }
    
    /// <summary>
    /// Every activation restarts the countdown and hides the skip button again.
    /// </summary>
    void OnEnable()
    {
        timeCount = time;
        skipButton.gameObject.SetActive(false);
        stop = false;
    }

    public void Start () {
        continueButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            bool success = Facade.Instance.OnClickReviveAtRevivePanel();
            // Coin revive reports "1" or "0" by its result; the diamond revive below always
            // reports "1".
            PushEventButton.PushEvent("206", success?"1":"0", "0", PushEventButton.PushEventType.CoinRevive.ToString());
        });
        continueByDiamondButton.GetComponent<Button>().onClick.AddListener(()
            => {
                Facade.Instance.OnClickReviveAtRevivePanelWithDiamond();
                PushEventButton.PushEvent("206", "1", "0", PushEventButton.PushEventType.DiamondRevive.ToString());
            });

        skipButton.onClick.AddListener(()=> {
            gameObject.SetActive(false);
            Facade.Instance.ShowGameOverPanel();
        });
    }

    void Update () {
        if (stop) return;

        timeCount -= Time.deltaTime;
        // Deactivating the object stops further Update calls, so this branch fires once per
        // activation.
        if (timeCount < 0){
            gameObject.SetActive(false);

            Facade.Instance.ShowGameOverPanel();

            Facade.Instance.PlayFailedSound();
        } else {
            progressImage.fillAmount = timeCount / time;
            // Truncated toward zero, so 4.7 seconds left shows "4".
            timeCountText.text = ((int)(timeCount)).ToString();
        }

        // Skip appears once more than 3 seconds have passed, e.g. time 10 and timeCount 6.9 means
        // 3.1 seconds elapsed.
        if (!skipButton.gameObject.activeSelf && (time-timeCount)>3f) {
            skipButton.gameObject.SetActive(true);
        }
	}
}
