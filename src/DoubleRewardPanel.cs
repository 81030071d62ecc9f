/*
 * Pops up a panel that offers a second grant of an item, scaling it in through Facade's action
 * queue and granting the stored data again when Yes is clicked.
 */
using UnityEngine;

public class DoubleRewardPanel : MonoBehaviour
{
    [SerializeField]
    ItemGetData data;

    public float animLen = .5f;

    public void Show(ItemGetData data)
    {
        this.data = data;
        transform.localScale = new Vector3(0, 0, 1);
        gameObject.SetActive(true);
        float timeCount = 0;
        // The queued action returns false while the scale is still growing and true once finished.
        // With animLen 0.5, after 0.25 seconds t is 0.5 and the panel is at half size.
        Facade.Instance.actionQueue.PushAction((float deltaTime) => {
            timeCount += deltaTime;
            float t = timeCount / animLen;
            if (t < 1)
            {
                transform.localScale = new Vector3(t, t,1);
                return false;
            } else
            {
                transform.localScale = new Vector3(1, 1, 1);
                return true;
            }
        });
    }

    public void OnClickNo()
    {
       
        gameObject.SetActive(false);
    }
    public void OnClickYes()
    {
        // This grants the same item data again, passing false for both flags.
        Facade.Instance.GetItem(data, false, false);
        gameObject.SetActive(false);
    }
}
