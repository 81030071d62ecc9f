/*
 * Shows the player's energy, diamond, crown and revive counts in a panel, with hh:mm:ss countdowns
 * for timed unlimited energy and unlimited revive periods. Start creates two MonoTimer objects
 * that persist across scene loads. It hooks their tick events to write the remaining time, and
 * their finish events to restore the plain count display. It then applies the current expiration
 * state from Facade and wires the three list buttons to the buy panels. ShowTimeCount4Energy and
 * HideTimeCount4Energy move the energy text's local y between 12 and 0, and OnDestroy removes both
 * timer objects.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;

public class PlayerItemPanel : MonoBehaviour {

    [SerializeField]
    Text energyText;
    [SerializeField]
    public Transform energyTransf;
    [SerializeField]
    Text timeCount4EnergyText;
    [SerializeField]
    Text crownText;
    [SerializeField]
    GameObject timeCount4EnergyCanvas;
    [SerializeField]
    Text diamondText;
    public Transform diamondImageTransf;
    [SerializeField]
    Text resurrectionText;
    public Transform reviveTransf;
    [SerializeField]
    Text timeCount4ReviveText;//复活倒计时
    [SerializeField]
    GameObject timeCount4ReviveCanvas;

    [SerializeField]
    GameObject crownGO;
    [SerializeField]
    GameObject resurrectionGO;


    public GameObject energyUnlimitedIcon;//体力无限图标
    public GameObject reviveUnlimitedIcon;//复活无限图标


    #region 属性


    public UnityEngine.Vector3 energyPosition { get { return energyTransf.position; } }
    public UnityEngine.Vector3 diamondTextPosition { get { return diamondText.transform.position; } }
    public UnityEngine.Vector3 resurrectionPosition { get { return reviveTransf.position; } }


    #endregion
    #region 调用方法

    MonoTimer energyMonoTimer;//体力倒计时计时器
    MonoTimer reviveMonoTimer;//复活倒计时计时器

    /// <summary>
    /// Both timer tick handlers share this builder. Each clears it first and copies the result out
    /// with ToString before returning.
    /// </summary>
    StringBuilder sb = new StringBuilder();

    /// <summary>
    /// Start must already have run, because it creates energyMonoTimer. Unlike the revive version,
    /// an expired period leaves the current display untouched.
    /// </summary>
    public void ActiveEnergyUnlimitedIcon()//激活
    {
        if (!Facade.Instance.HeartIsExpiration)
        {
            DateTime now = DateTime.Now;
            // ExpirationTime4Heart is read as ticks. For example, an expiry of 18:30:00 with now
            // at 16:00:00 gives 2 h 30 min for the timer.
            TimeSpan remain = new DateTime(Facade.Instance.ExpirationTime4Heart) - now;
            energyMonoTimer.Play(now, remain);
            energyUnlimitedIcon.SetActive(true);
            energyText.gameObject.SetActive(false);
            timeCount4EnergyCanvas.SetActive(true);
        }
    }
    /// <summary>
    /// If the period is running, this starts the countdown and swaps the count text for the
    /// unlimited icon. If it has expired, it puts the plain count back.
    /// </summary>
    public void ActiveReviveUnlimitedIcon()//激活
    {
        if (!Facade.Instance.ReviveIsExpiration)
        {
            DateTime now = DateTime.Now;
            reviveMonoTimer.Play(now, new DateTime(Facade.Instance.ExpirationTime4Revive) - now);
            reviveUnlimitedIcon.SetActive(true);
            resurrectionText.gameObject.SetActive(false);
            timeCount4ReviveCanvas.SetActive(true);
        }
        else
        {
            reviveUnlimitedIcon.SetActive(false);
            resurrectionText.gameObject.SetActive(true);
            timeCount4ReviveCanvas.SetActive(false);
        }

    }

    #endregion

    #region Unity周期函数
    private void Start()
    {
        // Each Start builds a fresh timer object on its own GameObject. DontDestroyOnLoad keeps
        // that object alive across scenes, so OnDestroy below has to remove it.
        energyMonoTimer = new GameObject("timer4EnergyUnlimited").AddComponent<MonoTimer>();
        DontDestroyOnLoad(energyMonoTimer);
        energyMonoTimer.onUpdate += (TimeSpan remain) =>
        {
            // TotalHours is used so that spans over a day keep counting up in hours; for example,
            // 1 day 3 h 5 min 9 s becomes 27:05:09. Minutes and Seconds are only the parts below
            // an hour and below a minute.
            int hour = (int)remain.TotalHours;
            int minute = remain.Minutes;
            int second = remain.Seconds;
            sb.Clear();
            // Single digits get a leading zero, so 7 becomes "07" while 12 stays "12".
            if (hour > 9)
            {
                sb.Append(hour);
            }
            else
            {
                sb.Append(0).Append(hour);
            }
            sb.Append(':');
            if (minute > 9)
            {
                sb.Append(minute);
            }
            else
            {
                sb.Append(0).Append(minute);
            }
            sb.Append(':');
            if (second > 9)
            {
                sb.Append(second);
            }
            else
            {
                sb.Append(0).Append(second);
            }
            timeCount4EnergyText.text = sb.ToString();
        };
        // When the period ends, the timer stops and the count text comes back with its local y reset
        // to 0, undoing the raised y of 12 set while a countdown shows.
        energyMonoTimer.onFinish += (DateTime time) =>
        {
            energyMonoTimer.Stop();
            energyText.gameObject.SetActive(true);
            var textX = energyText.transform.localPosition.x;
            energyText.transform.localPosition = new Vector3(textX, 0, 0);
            energyUnlimitedIcon.SetActive(false);
            timeCount4EnergyCanvas.SetActive(false);
        };
        reviveMonoTimer = new GameObject("timer4ReviveUnlimited").AddComponent<MonoTimer>();
        DontDestroyOnLoad(reviveMonoTimer); 
        // Uses the same hh:mm:ss formatting as the energy handler, written into the revive
        // countdown text.
        reviveMonoTimer.onUpdate += (TimeSpan remain) =>
        {

            int hour = (int)remain.TotalHours;
            int minute = remain.Minutes;
            int second = remain.Seconds;
            sb.Clear();
            if (hour > 9)
            {
                sb.Append(hour);
            }
            else
            {
                sb.Append(0).Append(hour);
            }
            sb.Append(':');
            if (minute > 9)
            {
                sb.Append(minute);
            }
            else
            {
                sb.Append(0).Append(minute);
            }
            sb.Append(':');
            if (second > 9)
            {
                sb.Append(second);
            }
            else
            {
                sb.Append(0).Append(second);
            }
            timeCount4ReviveText.text = sb.ToString();

        };
        // The revive text is never raised, so unlike the energy finish handler no position is
        // reset here.
        reviveMonoTimer.onFinish += (DateTime time) =>
        {
            reviveMonoTimer.Stop();
            reviveUnlimitedIcon.SetActive(false);
            resurrectionText.gameObject.SetActive(true);
            timeCount4ReviveCanvas.SetActive(false);
        };
        // Runs after the handlers are attached, so a period already in progress shows its
        // countdown straight away.
        ActiveEnergyUnlimitedIcon();
        ActiveReviveUnlimitedIcon();

        // These paths are looked up under this panel. Renaming any node in the hierarchy breaks
        // the lookup.
        transform.Find("Root/List/Energy").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Facade.Instance.ShowBuyEnergyPanel();
        });
        transform.Find("Root/List/Diamond").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Facade.Instance.ShowBuyDiamondPanel();
        });
        transform.Find("Root/List/Resurrection").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Facade.Instance.ShowBuyRevivePanel();
        });

    }

    /// <summary>
    /// The timers are kept across scene loads on their own objects, so they go with the panel.
    /// </summary>
    private void OnDestroy()
    {
        // Start creates both timers together, so a non-null energy timer means both exist.
        if (energyMonoTimer != null)
        {
            Destroy(energyMonoTimer.gameObject);
            Destroy(reviveMonoTimer.gameObject);
        }
    }

    #endregion
    #region 本脚本方法功能
    /// <summary>
    /// Makes the panel visible with the crown item shown and the revive item hidden.
    /// </summary>
    public void ShowAndHdieReviveItem()
    {
        gameObject.SetActive(true);

        crownGO.SetActive(true);
        resurrectionGO.SetActive(false);

    }
    /// <summary>
    /// Makes the panel visible with the revive item shown and the crown item hidden; this is the
    /// reverse of ShowAndHdieReviveItem.
    /// </summary>
    public void ShowAndHidCrownItem()
    {
        gameObject.SetActive(true);

        crownGO.SetActive(false);
        resurrectionGO.SetActive(true);

    }

    /// <summary>
    /// Starts at -1 so the first call with any real count writes the text. Later calls skip the
    /// write when the value is unchanged.
    /// </summary>
    int energyValue = -1;
    public void UpdateEnergyText(int value)
    {
        if (value != energyValue)
        {
            energyValue = value;
            // Below 15 the text shows a fraction, so 7 gives "7/15". At 15 or more only the number
            // shows, so 20 gives "20".
            energyText.text = value < 15 ? value.ToString() + "/15" : value.ToString();
        }
    }
    public void UpdateCrownText(int value)
    {
        crownText.text = value.ToString();
    }
    public void UpdateReviveText(int value)
    {
        resurrectionText.text = value.ToString();
    }
    public void UpdateDiamondText(int value)
    {
        diamondText.text = value.ToString();
    }

    /// <summary>
    /// Only the first call raises the energy text to (16, 12) and puts the unlimited icon in the
    /// same place. Later calls just replace the countdown string when it differs.
    /// </summary>
    public void ShowTimeCount4Energy(string time)//显示体力倒计时
    {
        if (!timeCount4EnergyCanvas.activeSelf)
        {

            timeCount4EnergyCanvas.SetActive(true);
            energyText.transform.localPosition = new Vector3(16, 12, 0);
            energyUnlimitedIcon.transform.localPosition = energyText.transform.localPosition;
        }
        if (!timeCount4EnergyText.text.Equals(time))
        {
            timeCount4EnergyText.text = time;
        }
    }
    /// <summary>
    /// Hides the canvas but leaves the energy text at its raised y. It returns whether the canvas
    /// was visible before the call.
    /// </summary>
    public bool CloseTimeCount4Energy()
    {
        var wasShowing = timeCount4EnergyCanvas.activeSelf;
        if (wasShowing)
        {
            timeCount4EnergyCanvas.SetActive(false);
        }

        return wasShowing;
    }
    /// <summary>
    /// Hides the canvas and moves the text and icon back to (16, 0), undoing ShowTimeCount4Energy.
    /// </summary>
    public void HideTimeCount4Energy()//隐藏体力倒计时/恢复了正常的体力购买显示
    {
        if (timeCount4EnergyCanvas.activeSelf)
        {
            timeCount4EnergyCanvas.SetActive(false);
            energyText.transform.localPosition = new Vector3(16, 0, 0);
            energyUnlimitedIcon.transform.localPosition = energyText.transform.localPosition;
        }


    }

    #endregion
}
