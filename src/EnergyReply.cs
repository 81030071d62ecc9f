/*
 * Restores energy one point per interval using a MonoTimer that survives scene loads. Each timer
 * finish saves that time's ticks in PlayerData.ReplyEnergyTime and calls Facade.EnergyUP(1). Each
 * timer update refreshes a cached mm:ss string for the UI. Init must run first: it builds the
 * timer, reads the saved time, and resumes only if energy is below 15 and Facade reports
 * HeartIsExpiration.
 */
using System;
using System.Text;
using UnityEngine;

[RequireComponent(typeof(PlayerData))]
public class EnergyReply : MonoBehaviour
{
    [SerializeField]
    public PlayerData playerData;

    public long replyInterval = 2 * 60;

    private TimeSpan interval;

    public static MonoTimer timer;

    private DateTime finishTime;

    public void Init()
    {
        interval = TimeSpan.FromSeconds(replyInterval);

        timer = new GameObject("Timer4EnergyReply").AddComponent<MonoTimer>();
        
        DontDestroyOnLoad(timer);

        playerData = GetComponent<PlayerData>();

        // ReplyEnergyTime holds DateTime ticks as a decimal string; long.Parse throws if it holds
        // anything else.
        finishTime = new DateTime(long.Parse(playerData.ReplyEnergyTime));

        timer.onFinish += (DateTime time) =>
        {
            finishTime = time;
            playerData.ReplyEnergyTime = time.Ticks.ToString();
            Facade.Instance.EnergyUP(1);
        };
        timer.onUpdate += (TimeSpan timeSpan) =>
        {
            UpdateRemainTime(timeSpan);
            Facade.Instance.UpdateEnergyReplyTimeCountUI();
        };

        if (playerData.Energy < 15 && Facade.Instance.HeartIsExpiration)
        {
            timer.Play(finishTime, interval);
            UpdateRemainTime(interval);
        }

        Facade.Instance.EnergyUP(0);
    }

    /// <summary>
    /// 继续回复
    /// </summary>
    public void ContinueReply()
    {
        // Resumes from the saved finishTime instead of the current time, so a pause does not
        // restart the interval.
        timer.StartOnDisbaled(finishTime, interval);
    }

    public void StopReply()
    {
        timer.Stop();
    }

    public void StartReply()
    {
        // A fresh start takes the current time as its reference and saves it, so a later Init
        // resumes from here.
        finishTime = DateTime.Now;
        timer.Play(finishTime, interval);
        playerData.ReplyEnergyTime = finishTime.Ticks.ToString();

        UpdateRemainTime(interval);

        Facade.Instance.UpdateEnergyReplyTimeCountUI();
    }

    string cacheRemainStr = "00:00";

    /// <summary>
    /// 需要显示才调用，避免Gc
    /// </summary>
    /// <returns></returns>
    public string GetRemainTime()
    {
        return cacheRemainStr;
    }

    StringBuilder remainsb = new StringBuilder(10);

    string UpdateRemainTime(TimeSpan remain)
    {
        // Only the Minutes and Seconds parts are shown, each padded to two digits; for example, 2
        // minutes 5 seconds becomes "02:05".
        int min = remain.Minutes;
        int sec = remain.Seconds;
        remainsb.Clear();

        //分钟两位数
        if (min > 9)
        {
            remainsb.Append(min);
        }
        else
        {
            remainsb.Append(0).Append(min);
        }
        remainsb.Append(':');
        //秒两位数
        if (sec > 9)
        {
            remainsb.Append(sec);
        }
        else
        {
            remainsb.Append(0).Append(sec);
        }
        cacheRemainStr = remainsb.ToString();
        return cacheRemainStr;
    }
}
