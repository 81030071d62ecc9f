/*
 * Shows an unlock popup with one stage button per parameter and hides any buttons left over. After
 * a 0.7 second wait it plays a sound and then every particle system in psArray. The close button,
 * wired in Start, only deactivates the panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UnlockStagePanel : MonoBehaviour
{
    [SerializeField]
    UnlockedStageButton[] stage;
    [SerializeField]
    Button closeButton;
    [SerializeField]
    ParticleSystem[] psArray;
    WaitForSeconds wait = new WaitForSeconds(0.7f);
    // Use this for initialization
    public void Start()
    {
        closeButton.onClick.AddListener(() => {
            gameObject.SetActive(false);
        });
    }
    

    public void Show(UnlockStageParam[] param)
    {
        // Parameters beyond the button count are ignored. With three buttons and two parameters,
        // buttons 0 and 1 show and button 2 hides.
        for (int i = 0; i != stage.Length; i++)
        {
            if (i < param.Length)
                stage[i].Show(param[i].id, param[i].stageName, param[i].author, param[i].sprite);
            else
                stage[i].Hide();
        }
        gameObject.SetActive(true);
        StartCoroutine(ShowUIFlower());
       
    }

    IEnumerator ShowUIFlower()
    {
        yield return wait;
        Facade.Instance.PlaySound("Crown", false);
        foreach (var item in psArray)
        {
            item.Play();
        }
    }
}
