/*
 * Button handlers for the energy purchase panel. The grant methods pass the facade an energy item,
 * one for a reward or count for a purchase; the rest close this panel or open the diamond or
 * revive panels.
 */
using UnityEngine;

public class BuyEnergyPanel : MonoBehaviour
{

    public void GetFreeEnergyByReward()
    {
        Facade.Instance.GetItem(new ItemGetData() { type = ItemType.Energy, value = 1 }, true, false);
    }

    public void OnBuyEnergyFinish(int count)
    {
        Facade.Instance.GetItem(new ItemGetData() { type = ItemType.Energy, value = count }, true, false);
    }

    public void ClosePanel()
    {
        Facade.Instance.CloseBuyItemPanel();
    }

    /// <summary>
    /// 弹出购买钻石的面板
    /// </summary>
    public void ToBuyDiamond()
    {
        Facade.Instance.ShowBuyDiamondPanel();
    }

    /// <summary>
    /// 弹出购买复活币的面板
    /// </summary>     
    public void ToBuyRevive()
    {
        Facade.Instance.ShowBuyRevivePanel();
    }
}
