/*
 * Starts play through Facade on a click on this panel, then hides the panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class StartByWaitPlayerInputPanel : MonoBehaviour ,IPointerClickHandler
{

    public void OnPointerClick(PointerEventData eventData)
    {
        Facade.Instance.StartPlay();
        this.gameObject.SetActive(false);
    }
}
