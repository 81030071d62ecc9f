/*
 * At start, hooks the clip to whichever UI control this object carries: a Button plays it on every
 * click, while a Toggle plays it only when switched on. Both play through
 * Facade.Instance.PlaySound.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundEffcts : MonoBehaviour {
    public AudioClip AudioClip;
    void Start()
    {
        if (gameObject.GetComponent<Toggle>() != null)
        {
            gameObject.GetComponent<Toggle>().onValueChanged.AddListener(PlaySound);
        }

        if (gameObject.GetComponent<Button>() != null)
        {
            gameObject.GetComponent<Button>().onClick.AddListener(Playsounds);
        }
    }

	public void Playsounds ()
    {
        Facade.Instance.PlaySound(AudioClip);
    }

    public void PlaySound(bool isOn)
    {
        if (isOn)
        {
            Facade.Instance.PlaySound(AudioClip);
        }
        
    }
}
