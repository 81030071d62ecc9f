/*
 * Button handlers for the diamond purchase panel. The grant methods pass the facade a diamond
 * item, one for a reward or count for a purchase; the rest close this panel or open another.
 */
using UnityEngine;

public class BuyDiamondPanel : MonoBehaviour
{
    public void GetFreeDiamondByReward()
    {
        // Grants exactly one diamond, with the same two flags as the purchase path below.
        Facade.Instance.GetItem(new ItemGetData() { type = ItemType.Diamond, value = 1 }, true, false);
    }

    public void OnBuyEnergyFinish(int count)
    {
        Facade.Instance.GetItem(new ItemGetData() { type = ItemType.Diamond, value = count }, true, false);
    }

    public void ClosePanel()
    {
        Facade.Instance.CloseBuyItemPanel();
    }

    /// <summary>
    /// 弹出购买复活币的面板
    /// </summary>     
    public void ToBuyRevive()
    {
        Facade.Instance.ShowBuyRevivePanel();
    }

    public void ToBuyEnergy()
    {
        Facade.Instance.ShowBuyEnergyPanel();
    }
}
