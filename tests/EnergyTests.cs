using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Energy coming back in real time, the welcome-back panel, the energy notification, the
/// congratulation panel and the analytics queues.
/// </summary>
public class EnergyTests
{
    const string Welcome = "pfb_Welcome Back Panel(Clone)/";
    const string Congratulation = "pfb_CongratulationPanel(Clone)/";
    const string Shop = "pfb_BuyPlayerItemPanel(Clone)/Panel/";

    /// <summary>A moment in the past as the game saves it: DateTime ticks.</summary>
    static string Ago(double seconds)
    {
        return (DateTime.Now - TimeSpan.FromSeconds(seconds)).Ticks.ToString();
    }

    static int Seconds(string mmss)
    {
        string[] parts = mmss.Split(':');
        return int.Parse(parts[0]) * 60 + int.Parse(parts[1]);
    }

    static string Logged(Action action)
    {
        TextWriter error = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(TextWriter.Synchronized(log));
        try
        {
            action();
        }
        finally
        {
            Console.SetError(error);
        }
        return log.ToString();
    }

    static TimeSpan NotificationDelay()
    {
        LocalNotification.Notification notification = LocalNotification.Scheduled[1];
        Assert.Equal("Energy fully recovered!", notification.Title);
        return notification.Delay;
    }

    [Fact]
    public void EnergyEarnedWhileAwayIsAddedAndTheItemBarCountsDown()
    {
        Fixture.Fresh();
        PlayerPrefs.SetInt("Energy", 10);
        PlayerPrefs.SetString("ReplyEnergyTime", Ago(5 * 60 + 30));
        Fixture.Start();

        // 5:30 away at one point per 2:00 gives two points and 0:30 to the next.
        Assert.Equal("12/15", Fixture.Text(Fixture.Items + "Energy/Count"));
        Assert.InRange(Seconds(Fixture.Text(Fixture.Items + "Energy/TimeCount/Text")), 1, 30);
        Assert.Equal(12, PlayerPrefs.GetInt("Energy", 0));
        Fixture.NoErrors();
    }

    [Fact]
    public void EnergyStopsAtFifteenAndTheCountdownHides()
    {
        Fixture.Fresh();
        PlayerPrefs.SetInt("Energy", 3);
        PlayerPrefs.SetString("ReplyEnergyTime", Ago(60 * 60));
        Fixture.Start();

        Assert.Equal("15", Fixture.Text(Fixture.Items + "Energy/Count"));
        Assert.False(Fixture.Shown(Fixture.Items + "Energy/TimeCount"));
        Assert.Equal(15, PlayerPrefs.GetInt("Energy", 0));
        Fixture.NoErrors();
    }

    [Fact]
    public void WelcomeBackOnTheSecondOpenGivesThreeRewardAds()
    {
        Fixture.Boot();
        Assert.False(Fixture.Shown(Welcome + "Count"));
        // The day's reward ads are used up; the welcome back starts a new count.
        PlayerPrefs.SetInt("RewardCount4Day", 15);
        Fixture.Restart();

        Assert.Equal("3", Fixture.Text(Welcome + "Count"));
        Assert.DoesNotContain("music:", Player.Screen());
        Fixture.Click(Welcome + "ReceiveButton");
        Assert.Equal("2", Fixture.Text(Welcome + "Count"));
        Assert.True(Fixture.Shown("pfb_AnimElementPanel(Clone)/pfb_flyDiamond(Clone)"));
        Assert.Equal("0", Fixture.Text(Fixture.Items + "Diamond/Count"));
        Player.Wait(2);
        Assert.Equal("20", Fixture.Text(Fixture.Items + "Diamond/Count"));
        Fixture.Click(Welcome + "ReceiveButton");
        Assert.Equal("1", Fixture.Text(Welcome + "Count"));
        Fixture.Click(Welcome + "ReceiveButton");
        Player.Wait(2);

        Assert.False(Fixture.Shown(Welcome + "Count"));
        Assert.Equal("60", Fixture.Text(Fixture.Items + "Diamond/Count"));
        Assert.Contains("music: Beautiful Day", Player.Screen());
        Fixture.NoErrors();
    }

    [Fact]
    public void WelcomeBackOnANewDayClosesAndNotAgainThatDay()
    {
        Fixture.Fresh();
        PlayerPrefs.SetInt("OpenGameCount", 5);
        PlayerPrefs.SetString("FinalLogTime", Ago(24 * 60 * 60));
        Fixture.Start();

        Assert.Equal("3", Fixture.Text(Welcome + "Count"));
        Fixture.Click(Welcome + "CloseButton");
        Player.Wait(1);
        Assert.False(Fixture.Shown(Welcome + "Count"));
        Assert.Contains("music: Beautiful Day", Player.Screen());

        Fixture.Restart();
        Assert.False(Fixture.Shown(Welcome + "Count"));
        Assert.Contains("music: Beautiful Day", Player.Screen());
        Fixture.NoErrors();
    }

    [Fact]
    public void PauseSchedulesTheEnergyNotificationAndReturnClearsIt()
    {
        Fixture.Boot();

        Player.Pause(true);
        // Install day: a day later.
        Assert.Equal(TimeSpan.FromDays(1), NotificationDelay());
        Player.Pause(false);
        Assert.Empty(LocalNotification.Scheduled);
        Assert.Equal(0, PlayerPrefs.GetInt("PushCount4Day", -1));
        Fixture.NoErrors();
    }

    [Fact]
    public void NotificationIsDueWhenEnergyIsFullUntilTwoFiredThatDay()
    {
        Fixture.Fresh();
        PlayerPrefs.SetInt("Energy", 10);
        PlayerPrefs.SetString("ReplyEnergyTime", Ago(0));
        PlayerPrefs.SetString("InstallTime", Ago(7 * 24 * 60 * 60));
        // Two fired yesterday: today counts afresh.
        PlayerPrefs.SetString("PushTime", Ago(24 * 60 * 60));
        PlayerPrefs.SetInt("PushCount4Day", 2);
        Fixture.Start();
        PlayerData playerData = UnityEngine.Object.FindObjectOfType<PlayerData>();

        for (int fired = 1; fired <= 2; fired++)
        {
            Player.Pause(true);
            Assert.Equal(TimeSpan.FromMinutes(2 * 5), NotificationDelay());
            // Away until after the notification's time: it fired.
            playerData.PushFinishTime = Ago(1);
            Player.Pause(false);
            Assert.Empty(LocalNotification.Scheduled);
            Assert.Equal(fired, PlayerPrefs.GetInt("PushCount4Day", -1));
        }
        Player.Pause(true);
        Assert.Equal(TimeSpan.FromDays(1), NotificationDelay());
        Player.Pause(false);
        Assert.Equal(2, PlayerPrefs.GetInt("PushCount4Day", -1));
        Fixture.NoErrors();
    }

    [Fact]
    public void PurchasedItemsShowTheCongratulationPanel()
    {
        Fixture.Boot();
        Fixture.Click(Fixture.Items + "Energy");
        UnityEngine.Purchasing.Store.AnswersPaid = true;
        try
        {
            Fixture.Click(Shop + "EnergyPage/Energy10");
            Assert.Equal("ENERGY", Fixture.Text(Congratulation + "CongratulationText"));
            Assert.Equal("10", Fixture.Text(Congratulation + "GetNum"));
            Assert.Equal("icon_topbar_hearts", Player.Find(Congratulation + "GetIconSmall").GetComponent<Image>().sprite.name);
            Fixture.Click(Congratulation + "Button");
            Assert.False(Fixture.Shown(Congratulation + "GetNum"));

            Fixture.Click(Shop + "ReviveTab");
            Fixture.Click(Shop + "RevivePage/Revive5");
            Assert.Equal("REVIVE", Fixture.Text(Congratulation + "CongratulationText"));
            Assert.Equal("5", Fixture.Text(Congratulation + "GetNum"));
            Assert.Equal("icon_topbar_hearts 1", Player.Find(Congratulation + "GetIconSmall").GetComponent<Image>().sprite.name);
        }
        finally
        {
            UnityEngine.Purchasing.Store.AnswersPaid = false;
        }
        Fixture.Click(Congratulation + "Button");
        Assert.False(Fixture.Shown(Congratulation + "GetNum"));
        Assert.Equal("25", Fixture.Text(Fixture.Items + "Energy/Count"));
        Assert.Equal("7", Fixture.Text(Shop + "ReviveNum"));
        Fixture.NoErrors();
    }

    [Fact]
    public void EventsPushedBeforeSetupReachTheAnalyticsOnceSetUp()
    {
        Fixture.Boot();
        FirebaseSetup.init = false;
        UmengSetup.init = false;
        try
        {
            PushedBeforeSetupReachTheAnalytics();
        }
        finally
        {
            // Umeng keeps its queue after sending it; a later boot here would send it again.
            UmengSetup.init = true;
            UmengSetup.eventNameList.Clear();
            UmengSetup.parList.Clear();
        }
    }

    static void PushedBeforeSetupReachTheAnalytics()
    {
        string before = Logged(() => Fixture.Click(Fixture.Items + "Diamond"));
        Assert.Contains("[AppsFlyer] Show_204 [p, 1]", before);
        Assert.DoesNotContain("[Umeng] Show_204", before);
        Assert.DoesNotContain("[Firebase Analytics] Show_204", before);

        string after = Logged(() =>
        {
            Facade.Instance.onSetupFinish.Invoke();
            for (int i = 0; i < 100 && !FirebaseSetup.init; i++)
            {
                System.Threading.Thread.Sleep(10);
            }
            Player.Frame();
        });
        Assert.True(FirebaseSetup.init);
        Assert.Contains("[Umeng] Show_204 [p, 1]", after);
        Assert.Contains("[Firebase Analytics] Show_204 p=1", after);
        Assert.Empty(FirebaseSetup.eventNameList);

        Fixture.Click(Shop + "CloseButton");
        string later = Logged(() => Fixture.Click(Fixture.Items + "Energy"));
        Assert.Contains("[Umeng] Show_204 [p, 0]", later);
        Assert.Contains("[AppsFlyer] Show_204 [p, 0]", later);
        Assert.Contains("[Firebase Analytics] Show_204 p=0", later);
        Fixture.NoErrors();
    }
}
