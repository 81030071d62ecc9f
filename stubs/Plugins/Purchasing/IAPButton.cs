// Stand-in for Unity IAP's IAPButton: a product id and purchase-complete / purchase-failed
// events; a click asks the store stand-in for the product.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Purchasing
{
    public class IAPButton : MonoBehaviour, IPointerClickHandler
    {
        public string productId;
        public UnityEvent<string> onPurchaseComplete = new UnityEvent<string>();
        public UnityEvent<string> onPurchaseFailed = new UnityEvent<string>();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Store.Purchase(productId))
            {
                onPurchaseComplete.Invoke(productId);
            }
            else
            {
                onPurchaseFailed.Invoke(productId);
            }
        }
    }
}
