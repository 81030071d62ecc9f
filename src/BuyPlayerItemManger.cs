/*
 * Drives a tabbed purchase panel for diamonds, energy and revives. The Show methods open the tab
 * canvas and select one tab toggle, CloseBuyItemPanel resets the toggles and hands control back to
 * the player item panel, and the purchase-finish callbacks pass the bought amounts to Facade.
 * m_Closed is the shared state: it decides whether opening refreshes the unlimited indicators and
 * whether closing does anything at all. Start sets up firstPurchaseEvent to fire either at once or
 * after a later purchase success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BuyPlayerItemManger : MonoBehaviour
{
    [SerializeField]
    Canvas m_TabCanvas;
    [SerializeField]
    Canvas m_DiamondCanvas;
    [SerializeField]
    Canvas m_EnergyCanvas;
    [SerializeField]
    Canvas m_ReviveCanvas;
    //Tab
    [SerializeField]
    Toggle m_DiamondToggle;
    [SerializeField]
    Toggle m_EnergyToggle;
    [SerializeField]
    Toggle m_ReviveToggle;
    public Transform freeDiamondPos;
    public Transform freeEnergyPos;
    public Transform freeRevivePos;

    [SerializeField]
    bool m_Closed = true;
    public UnityEvent firstPurchaseEvent;

    //ui
    [SerializeField]
    Text CurrenDiamondNum;
    [SerializeField]
    Text CurrenEnergyNum;
    [SerializeField]
    Text CurrenReviveNum;
    //Infinite
    [SerializeField]
    GameObject EnergyUnlimited;
    [SerializeField]
    GameObject reviveUnlimited;
    /// <summary>
    /// These start at -1, so the first Update call writes its label for any count except -1; a
    /// count of -1 would leave the label untouched.
    /// </summary>
    int diamondNum = -1;
    int energyNum = -1;
    int reviveNum = -1;
    /// <summary>
    /// CloseBuyItemPanel runs this once and then clears it, so a caller has to assign it again for
    /// each opening.
    /// </summary>
    public Action onCloseAction;
    // Start is called before the first frame update
    void Start()
    {
        m_TabCanvas.gameObject.SetActive(false);
        m_DiamondCanvas.enabled = false;
        m_EnergyCanvas.enabled = false;
        m_ReviveCanvas.enabled = false;
        m_Closed = true;
        // The lambda below captures this local. It sets the local to false after its first run, so
        // the coroutine starts only on the first success even if the listener fires again.
        bool isFirstPurchase = Facade.Instance.isFirstPurchase;
        if (isFirstPurchase == false)
        {
            // When this is not a first purchase, the event fires straight away and no listener is
            // added.
            firstPurchaseEvent.Invoke();
        }
        else
        {
            Facade.Instance.AddPurchaseSuccessListerer(() =>
            {
                if (isFirstPurchase)
                {
                    StartCoroutine(TaskOnPurchaseFinish());
                }
                isFirstPurchase = false;
            });
        }

    }



    IEnumerator TaskOnPurchaseFinish()
    {
        Debug.Log("移除");
        // This defers firstPurchaseEvent to the end of the frame instead of running it inside the
        // purchase-success listener.
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        yield return wait;
        firstPurchaseEvent.Invoke();
    }

    #region UI相关

    /// <summary>
    /// The unlimited marker and the count label are always set to opposite states, so exactly one
    /// of them is visible.
    /// </summary>
    public void ShowEnergyUnlimited(bool show)
    {
        EnergyUnlimited.SetActive(show);
        CurrenEnergyNum.gameObject.SetActive(!show);
    }
    public void ShowReviveUnlimited(bool show)
    {
        reviveUnlimited.SetActive(show);
        CurrenReviveNum.gameObject.SetActive(!show);
    }
    //当前钻石等信息

    public void UpdateCurrentDiamondNum(int num)
    {
        // Writing the label only when the value changes lets callers push the same count every
        // frame without rewriting the text.
        if (diamondNum != num)
        {
            diamondNum = num;
            CurrenDiamondNum.text = num.ToString();
        }
    }
    public void UpdateCurrentEnergyNum(int num)
    {
        if (energyNum != num)
        {
            energyNum = num;
            CurrenEnergyNum.text = num.ToString();
        }
    }
    public void UpdateCurrentReviveNum(int num)
    {
        if (reviveNum != num)
        {
            reviveNum = num;
            CurrenReviveNum.text = num.ToString();
        }
    }


    #endregion


    #region 购买结果处理
    public void OnBuDiamondFinish(int count)
    {
        // Each finish callback reports success to Facade first and then grants count units of its
        // item type. GetItem gets true as its second flag here, where DoubleRewardPanel passes
        // false.
        Facade.Instance.OnPurchaseSuccess();
        Facade.Instance.GetItem(new ItemGetData()
        {
            type = ItemType.Diamond,
            value = count,
        }, true, false);
    }

    public void OnBuyReviveFinish(int count)
    {
        Facade.Instance.OnPurchaseSuccess();
        Facade.Instance.GetItem(new ItemGetData()
        {
            type = ItemType.Revive,
            value = count,
        }, true, false);
    }
    public void OnBuyEnergyFinish(int count)
    {
        Facade.Instance.OnPurchaseSuccess();
        Facade.Instance.GetItem(new ItemGetData()
        {
            type = ItemType.Energy,
            value = count,
        }, true, false);
    }
    public void OnBuyEnergyDayFinsih(int day)
    {
        Facade.Instance.OnPurchaseSuccess();
        // The day count becomes a duration in ticks; for example, day = 1 gives 24 hours, which is
        // 864,000,000,000 ticks.
        Facade.Instance.UpdateExpirationTime4Heart(TimeSpan.FromHours(24 * day).Ticks);
    }



    #endregion
    public void CloseBuyItemPanel()
    {
        // A second close, or a close before any Show, returns here without firing onCloseAction or
        // reopening the player item panel.
        if (m_Closed == true)
            return;
        m_TabCanvas.gameObject.SetActive(false);
        // All toggles are cleared so that the next Show starts from a state where only its own
        // toggle is on.
        m_ReviveToggle.isOn = false;
        m_DiamondToggle.isOn = false;
        m_EnergyToggle.isOn = false;
        m_Closed = true;
        if (onCloseAction != null)
            onCloseAction();
        onCloseAction = null;
        //关了购买界面要打开角色界面
        Facade.Instance.ShowPlayerItemPanel();
    }

    public void OnClickBuyItemPanelCloseButton()
    {
        // The button closes through Facade rather than calling CloseBuyItemPanel on this object
        // directly.
        Facade.Instance.CloseBuyItemPanel();
    }

    /// <summary>
    /// 打开购买复活劵界面
    /// </summary>
    public void ShowBuyRevivePanel()
    {
        // The indicators are refreshed only when opening from the closed state. Switching tabs
        // while the panel is open keeps the current indicators.
        if (m_Closed)
        {
            m_TabCanvas.gameObject.SetActive(true);
            ShowEnergyUnlimited(!Facade.Instance.HeartIsExpiration);
            ShowReviveUnlimited(!Facade.Instance.ReviveIsExpiration);
        }

        //埋点
        string PushTarget = "Show_204";
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        // The "p" parameter tells the three Show methods apart: "2" for revive, "0" for energy and
        // "1" for diamond.
        eventParams.Add("p", "2");
        PushEventButton.PushEvent(PushTarget, eventParams);

        m_Closed = false;
        // Turning this toggle on is what selects the revive tab; m_Closed is already false at this
        // point, so a later close will go through.
        m_ReviveToggle.isOn = (true);
    }



    /// <summary>
    /// 打开购买体力界面
    /// </summary>
    public void ShowBuyEnergyPanel()
    {
        if (m_Closed)
        {
            m_TabCanvas.gameObject.SetActive(true);
            ShowEnergyUnlimited(!Facade.Instance.HeartIsExpiration);
            ShowReviveUnlimited(!Facade.Instance.ReviveIsExpiration);
        }

        //埋点
        string PushTarget = "Show_204";
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("p", "0");
        PushEventButton.PushEvent(PushTarget, eventParams);

        m_Closed = false;
        m_EnergyToggle.isOn = (true);
    }

    /// <summary>
    /// 打开购买钻石界面
    /// </summary>
    public void ShowBuyDiamondPanel()
    {
        if (m_Closed)
        {
            m_TabCanvas.gameObject.SetActive(true);
            ShowEnergyUnlimited(!Facade.Instance.HeartIsExpiration);
            ShowReviveUnlimited(!Facade.Instance.ReviveIsExpiration);
        }

        //埋点
        string PushTarget = "Show_204";
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("p", "1");
        PushEventButton.PushEvent(PushTarget, eventParams);

        m_Closed = false;
        m_DiamondToggle.isOn = (true);
    }

    //去广告
    public void RemoveAdas()
    {
        // Only a flag on Facade is set here; nothing else in this panel changes.
        Facade.Instance.RemovePopAds = true;
    }
}
