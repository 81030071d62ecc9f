using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message overlay: Show gives a modal message, with or without its close button; ShowToast gives
/// a message without it that hides itself after toastTime seconds.
/// </summary>
public class MessagePanel : MonoBehaviour
{
    [SerializeField]
    private Text messageText;

    [SerializeField]
    private GameObject closeButton;

    [SerializeField]
    private float toastTime = 2f;

    bool toast;
    float timeCount;

    private void Awake()
    {
        closeButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public void Show(string text, bool showCloseButton)
    {
        toast = false;
        messageText.text = text;
        closeButton.SetActive(showCloseButton);
        gameObject.SetActive(true);
    }

    public void ShowToast(string text)
    {
        toast = true;
        timeCount = 0f;
        messageText.text = text;
        closeButton.SetActive(false);
        gameObject.SetActive(true);
    }

    private void Update()
    {
        if (toast)
        {
            timeCount += Time.deltaTime;
            if (timeCount > toastTime)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
