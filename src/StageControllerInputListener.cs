/*
 * Routes stage input to Facade: a pointer down or a J key press calls HandleStageInput, and a
 * pointer up or a J release calls HandleStageInputEnd. At start, the click of the Root/PauseButton
 * child opens the pause panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StageControllerInputListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    void Start()
    {
        transform.Find("Root/PauseButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Facade.Instance.ShowPausePanelAndPasue);
    }

	public void OnPointerDown(PointerEventData eventData)
	{
        Facade.Instance.HandleStageInput();
	}

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.J))
        {
            Facade.Instance.HandleStageInput();
        }
        else if (Input.GetKeyUp(KeyCode.J))
        {
            Facade.Instance.HandleStageInputEnd();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Facade.Instance.HandleStageInputEnd();
    }
}
