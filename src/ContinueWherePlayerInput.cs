/*
 * Shows a tap-to-continue panel. On enable it places a marker according to the stage controller's
 * type, and a click resumes play through Facade and then hides the panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ContinueWherePlayerInput:MonoBehaviour,IPointerClickHandler
{
    public Transform point;
    public RectTransform rt;
    private Camera main;

    public void OnPointerClick(PointerEventData eventData)
    {
        Facade.Instance.Continue();
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        if (Facade.Instance.stageController is BreakLineStageController)
        {
            // l_r scales a 251-unit horizontal step. For example, l_r of -1 puts the marker at x =
            // -251 and y = -220.
            point.localPosition = new Vector3(251 * (Facade.Instance.stageController as BreakLineStageController).l_r, -220f, 0);
        }
        else
        {
            point.localPosition = new Vector3(0, -702, 0);
        }

    }
}
