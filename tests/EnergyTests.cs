using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Energy coming back in real time, the welcome-back panel, the energy notification and the
/// analytics queues.
/// </summary>
public class EnergyTests
{
    const string Welcome = "pfb_Welcome Back Panel(Clone)/";
    const string Shop = "pfb_BuyPlayerItemPanel(Clone)/Panel/";

    /// <summary>A moment in the past as the game saves it: DateTime ticks.</summary>
    static string Ago(double seconds)
    {
        // Local time minus the given seconds, written as a tick count, so Ago(0) is now.
        return (DateTime.Now - TimeSpan.FromSeconds(seconds)).Ticks.ToString();
    }

    static int Seconds(string mmss)
    {
        string[] parts = mmss.Split(':');
        // Splits on the colon: "0:30" gives 0*60+30 = 30, and a text without a colon throws.
        return int.Parse(parts[0]) * 60 + int.Parse(parts[1]);
    }

    /// <summary>Pauses the game; the delay of the energy notification it schedules.</summary>
    static TimeSpan PauseForNotification()
    {
        string log = Fixture.Logged(() => Player.Pause(true));
        // Captures the whitespace-free delay after "in", which TimeSpan.Parse then reads.
        Match scheduled = Regex.Match(log, @"\[LocalNotification\] #1 in (\S+): Energy fully recovered!");
        // The captured log becomes the failure message when no notification was scheduled.
        Assert.True(scheduled.Success, log);
        return TimeSpan.Parse(scheduled.Groups[1].Value);
    }

    /// <summary>Returns to the game, which clears the notifications.</summary>
    static void Resume()
    {
        Assert.Contains("[LocalNotification] clear", Fixture.Logged(() => Player.Pause(false)));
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
        // Up to 30 seconds remain; the lower bound of 1 leaves room for the seconds that pass
        // while the game starts.
        Assert.InRange(Seconds(Fixture.Text(Fixture.Items + "Energy/TimeCount/Text")), 1, 30);
        // The regained points are written back to the save.
        Assert.Equal(12, PlayerPrefs.GetInt("Energy", 0));
        Fixture.NoErrors();
    }

    [Fact]
    public void EnergyStopsAtFifteenAndTheCountdownHides()
    {
        Fixture.Fresh();
        PlayerPrefs.SetInt("Energy", 3);
        // An hour away would give 30 points at one per 2:00, but the count is capped at 15 and
        // saved that way.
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
        // A first open shows no welcome-back panel.
        Fixture.Boot();
        Assert.False(Fixture.Shown(Welcome + "Count"));
        // The day's reward ads are used up; the welcome back starts a new count.
        PlayerPrefs.SetInt("RewardCount4Day", 15);
        Fixture.Restart();

        Assert.Equal("3", Fixture.Text(Welcome + "Count"));
        // Menu music waits until the panel is gone.
        Assert.DoesNotContain("music:", Player.Screen());
        Fixture.Click(Welcome + "ReceiveButton");
        Assert.Equal("2", Fixture.Text(Welcome + "Count"));
        Assert.True(Fixture.Shown("pfb_AnimElementPanel(Clone)/pfb_flyDiamond(Clone)"));
        // Each receive's 20 diamonds reach the count only after the flying diamond lands, hence
        // the two-second waits; three receives give 60.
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
        // A saved open count and a last log a day old make this a returning player on a new day.
        PlayerPrefs.SetInt("OpenGameCount", 5);
        PlayerPrefs.SetString("FinalLogTime", Ago(24 * 60 * 60));
        Fixture.Start();

        Assert.Equal("3", Fixture.Text(Welcome + "Count"));
        Fixture.Click(Welcome + "CloseButton");
        Player.Wait(1);
        Assert.False(Fixture.Shown(Welcome + "Count"));
        Assert.Contains("music: Beautiful Day", Player.Screen());

        // Reopening on the same day skips the panel.
        Fixture.Restart();
        Assert.False(Fixture.Shown(Welcome + "Count"));
        Assert.Contains("music: Beautiful Day", Player.Screen());
        Fixture.NoErrors();
    }

    [Fact]
    public void PauseSchedulesTheEnergyNotificationAndReturnClearsIt()
    {
        Fixture.Boot();

        // Install day: a day later.
        Assert.Equal(TimeSpan.FromDays(1), PauseForNotification());
        Resume();
        // Resuming right away counts no notification as fired.
        Assert.Equal(0, PlayerPrefs.GetInt("PushCount4Day", -1));
        Fixture.NoErrors();
    }

    [Fact]
    public void NotificationIsDueWhenEnergyIsFullUntilTwoFiredThatDay()
    {
        Fixture.Fresh();
        // 10 of 15 energy regained from now is 5 points at 2 minutes each, so the notification is
        // due in 10 minutes.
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
            Assert.Equal(TimeSpan.FromMinutes(2 * 5), PauseForNotification());
            // Away until after the notification's time: it fired.
            playerData.PushFinishTime = Ago(1);
            Resume();
            Assert.Equal(fired, PlayerPrefs.GetInt("PushCount4Day", -1));
        }
        // With two fired today the next one moves a day out, and the count stays at 2.
        Assert.Equal(TimeSpan.FromDays(1), PauseForNotification());
        Resume();
        Assert.Equal(2, PlayerPrefs.GetInt("PushCount4Day", -1));
        Fixture.NoErrors();
    }

    [Fact]
    public void EventsPushedBeforeSetupReachTheAnalyticsOnceSetUp()
    {
        Fixture.Boot();
        // Clearing both flags makes these events wait as if setup had not run.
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
        string before = Fixture.Logged(() => Fixture.Click(Fixture.Items + "Diamond"));
        // One analytics log records the event at once; the other two hold it.
        Assert.Contains("[AppsFlyer] Show_204 [p, 1]", before);
        Assert.DoesNotContain("[Umeng] Show_204", before);
        Assert.DoesNotContain("[Firebase Analytics] Show_204", before);

        string after = Fixture.Logged(() =>
        {
            Facade.Instance.onSetupFinish.Invoke();
            // FirebaseSetup.init may still be false when Invoke returns, so this polls up to 100
            // times 10 ms, about one second, then runs one frame before the log is read.
            for (int i = 0; i < 100 && !FirebaseSetup.init; i++)
            {
                System.Threading.Thread.Sleep(10);
            }
            Player.Frame();
        });
        Assert.True(FirebaseSetup.init);
        Assert.Contains("[Umeng] Show_204 [p, 1]", after);
        Assert.Contains("[Firebase Analytics] Show_204 p=1", after);
        // The held event was sent, leaving Firebase's queue empty.
        Assert.Empty(FirebaseSetup.eventNameList);

        Fixture.Click(Shop + "CloseButton");
        string later = Fixture.Logged(() => Fixture.Click(Fixture.Items + "Energy"));
        // Once setup has run, a new event reaches all three logs directly; the energy item logs p
        // 0 where the diamond item logged p 1.
        Assert.Contains("[Umeng] Show_204 [p, 0]", later);
        Assert.Contains("[AppsFlyer] Show_204 [p, 0]", later);
        Assert.Contains("[Firebase Analytics] Show_204 p=0", later);
        Fixture.NoErrors();
    }
}
