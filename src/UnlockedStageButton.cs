/*
 * One entry in the unlock popup. Show stores the stage id and fills in the name, author and cover
 * image. Pressing the child play button hides the popup, asks Facade to start that stage, and
 * sends a push event with the id and whether starting succeeded.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UnlockedStageButton : MonoBehaviour
{
    string stageName;
    int id;
    [SerializeField]
    Text stageNameText;
    [SerializeField]
    Text authorText;
    [SerializeField]
    Image image;
    void Start()
    {
        // Wired in Start, so the child path UnLockPanel/PlayButton must exist in the prefab.
        transform.Find("UnLockPanel/PlayButton").GetComponent<Button>().onClick.AddListener(OnClickPlay);
    }
    public void OnClickPlay()
    {
        Facade.Instance.HideStageUnlockPanel();

        bool ok = Facade.Instance.OnMenuSceneClickPlay(this.id, true);
        // The event name is 208_P_ followed by the id, for example 208_P_12 for id 12, with value
        // 1 on success and 0 otherwise.
        PushEventButton.PushEvent("208_P_" + id, ok ? "1" : "0", string.Empty, PushEventButton.PushEventType.Play.ToString());
    }

    public void Show(int id, string stageName, string author, Sprite musicImage)
    {
        this.id = id;
        this.stageName = stageName;
        stageNameText.text = stageName;
        authorText.text = author;
        gameObject.SetActive(true);
        image.sprite = musicImage;
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
   
}
