using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu's jobs on the shipped stages: the list, buy, preview, try, play, crown unlock.</summary>
public class MenuTests
{
    /// <summary>
    /// Row 1 of the home list, the stage sold for diamonds.
    /// </summary>
    const string Buy = Fixture.Home + "pfb_StageButton(Clone)[1]/";
    /// <summary>
    /// Rows of the first crown group, indexed by appending "[i]".
    /// </summary>
    const string Group = Fixture.Home + "pfb_StageGroup(Clone)[0]/pfb_StageButton(Clone)";
    const string Shop = "pfb_BuyPlayerItemPanel(Clone)/Panel/";
    const string Stage = Fixture.Stage;
    const string Unlock = "pfb_UnlockStagePanel(Clone)/";

    /// <summary>
    /// The menu music source on the Facade object; previews play through it too.
    /// </summary>
    static AudioSource Music
    {
        get { return Facade.Instance.GetComponent<AudioSource>(); }
    }

    static string Energy
    {
        get { return Fixture.Text(Fixture.Items + "Energy/Count"); }
    }

    static bool IsOn(string path)
    {
        return Player.Find(path).GetComponent<Toggle>().isOn;
    }

    /// <summary>
    /// Asserts the named stage scene is active with its start panel shown.
    /// </summary>
    static void Opened(string scene)
    {
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.True(Fixture.Shown(Stage + "StartByWaitPlayerInputPanel"));
    }

    [Fact]
    public void StageListShowsEveryRowsStateBadgeLockPriceAndProgress()
    {
        // Saved progress 50 and 3 top diamonds for stage 0 appear on its row as "50%" and "3/20".
        Fixture.Saved(("StageProgress0", 50), ("StageTopDiamond0", 3));

        string free = Fixture.Home + "pfb_StageButton(Clone)[0]/";
        Assert.Equal("Beautiful Day", Fixture.Text(free + "Label"));
        Assert.Equal("Anonymous", Fixture.Text(free + "Author"));
        Assert.False(Fixture.Shown(free + "bg/Label"));
        Assert.Equal("50%", Fixture.Text(free + "UnLockPanel/StageProgressText"));
        Assert.False(Fixture.Shown(free + "UnLockPanel/GotCrowns"));
        Assert.Equal("3/20", Fixture.Text(free + "UnLockPanel/DiamondIcon/GotDiamondText"));

        Assert.Equal("Happy Corporate", Fixture.Text(Group + "[0]/Label"));
        Assert.Equal("1", Fixture.Text(Group + "[0]/bg/Label/MusicID"));
        // The first row of the group carries a music number badge; the third carries none.
        Assert.False(Fixture.Shown(Group + "[2]/bg/Label"));
        // Locked crown rows dim label and author to alpha 0.4.
        Assert.Equal(0.4f, Player.Find(Group + "[0]/Label").GetComponent<Text>().color.a);
        Assert.Equal(0.4f, Player.Find(Group + "[0]/Author").GetComponent<Text>().color.a);
        // The first group needs 2 crowns and the second needs 6, shown both on the group and on
        // its rows.
        Assert.Equal("Unlock With 2", Fixture.Text(Group + "[2]/LockedPanel/UnlockByCrown/UnlockNeedCrownNum"));
        Assert.False(Fixture.Shown(Group + "[0]/UnLockPanel"));
        Assert.Equal("Required 2", Fixture.Text(Fixture.Home + "pfb_StageGroup(Clone)[0]/RequiredText"));
        string second = Fixture.Home + "pfb_StageGroup(Clone)[1]/";
        Assert.Equal("Required 6", Fixture.Text(second + "RequiredText"));
        Assert.Equal("Unlock With 6", Fixture.Text(second + "pfb_StageButton(Clone)/LockedPanel/UnlockByCrown/UnlockNeedCrownNum"));

        Assert.Equal("Deep House", Fixture.Text(Buy + "Label"));
        Assert.False(Fixture.Shown(Buy + "bg/Label"));
        // A buy row shows price 60 and a Try button instead of a crown requirement.
        Assert.Equal("60", Fixture.Text(Buy + "LockedPanel/UnlockByBuy/BuyButton/BuyButton/DiamondIcon (1)/UnlcokPrices"));
        Assert.Equal("Try", Fixture.Text(Buy + "LockedPanel/UnlockByBuy/TryButton/Text"));
        Assert.False(Fixture.Shown(Buy + "LockedPanel/UnlockByCrown"));
        Fixture.NoErrors();
    }

    [Fact]
    public void BuyTakesThePriceAndUnlocksOrOpensTheDiamondShop()
    {
        Fixture.Boot();
        // With 0 diamonds, buying opens the shop on its diamond tab and the row stays locked.
        Fixture.Click(Buy + "LockedPanel/UnlockByBuy/BuyButton");
        Assert.True(IsOn(Shop + "DiamondTab"));
        Assert.Equal("0", Fixture.Text(Fixture.Items + "Diamond/Count"));
        Fixture.Click(Shop + "CloseButton");
        Assert.True(Fixture.Shown(Buy + "LockedPanel"));

        // Three free-diamond rewards give 60, exactly the price, so the next buy leaves 0 and
        // unlocks the row.
        for (int i = 0; i < 3; i++)
        {
            Fixture.Click(Fixture.Home + "pfb_RewardFreeDiamonds(Clone)");
            Player.Wait(3);
        }
        Assert.Equal("60", Fixture.Text(Fixture.Items + "Diamond/Count"));
        Fixture.Click(Buy + "LockedPanel/UnlockByBuy/BuyButton");
        Player.Wait(0.1f);
        Assert.Equal("0", Fixture.Text(Fixture.Items + "Diamond/Count"));
        Assert.False(Fixture.Shown(Buy + "LockedPanel"));
        Assert.True(Fixture.Shown(Buy + "UnLockPanel/PlayButton"));
        Assert.False(Fixture.Shown(Shop + "DiamondTab"));

        // The purchase and the spent diamonds persist across a restart.
        Fixture.Restart();
        Assert.True(Fixture.Shown(Buy + "UnLockPanel/PlayButton"));
        Assert.False(Fixture.Shown(Buy + "LockedPanel"));
        Assert.Equal("0", Fixture.Text(Fixture.Items + "Diamond/Count"));
        Fixture.NoErrors();
    }

    [Fact]
    public void PreviewLoadsTheCloudClipPlaysFifteenSecondsInALoopThenGoesBack()
    {
        Fixture.Boot();
        // Clicking the locked icon starts a preview: a load indicator shows, then after 0.5 s the
        // clip plays from about 40 s and the icon's sprite changes.
        Fixture.Click(Buy + "LockedIcon");
        Assert.True(Fixture.Shown(Buy + "bg/StageImage/LoadProgress"));
        Player.Wait(0.5f);
        Assert.False(Fixture.Shown(Buy + "bg/StageImage/LoadProgress"));
        Assert.Equal("Deep House", Music.clip.name);
        Assert.InRange(Music.time, 40f, 41f);
        Assert.Equal("icon_home_player02", Fixture.Sprite(Buy + "LockedIcon/LockedIcon"));
        Transform cd = Player.Find(Buy + "bg/StageImage").transform;
        float angle = cd.localEulerAngles.z;
        // After 15 s the clip is still playing and its time is back near 40 s, so the preview
        // loops; the disc keeps turning.
        Player.Wait(15);
        Assert.True(Music.isPlaying);
        Assert.InRange(Music.time, 40f, 42f);
        Assert.NotEqual(angle, cd.localEulerAngles.z);

        // A second click stops the preview: menu music restarts from 0, the icon resets and the
        // disc stops.
        Fixture.Click(Buy + "LockedIcon");
        Assert.Equal("Beautiful Day", Music.clip.name);
        Assert.InRange(Music.time, 0f, 0.1f);
        Assert.Equal("icon_home_player", Fixture.Sprite(Buy + "LockedIcon/LockedIcon"));
        angle = cd.localEulerAngles.z;
        Player.Wait(1);
        Assert.Equal(angle, cd.localEulerAngles.z);
        Fixture.NoErrors();
    }

    /// <summary>Runs the test with a cloud bucket that holds nothing.</summary>
    static void WithEmptyBucket(Action test)
    {
        // Points FIREBASE_STORAGE_BUCKET at a new empty folder; the finally block unsets it even
        // when the test throws, so later tests don't see it.
        string empty = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(empty);
        Environment.SetEnvironmentVariable("FIREBASE_STORAGE_BUCKET", empty);
        try
        {
            test();
        }
        finally
        {
            Environment.SetEnvironmentVariable("FIREBASE_STORAGE_BUCKET", null);
        }
    }

    [Fact]
    public void AClipDownloadedBeforeIsPreviewedFromTheCache()
    {
        Fixture.Fresh();
        // Copies the bundled bucket's clip into the persistent clip cache, then empties the
        // bucket, so only the cache can supply the preview.
        string cache = Path.Combine(Application.persistentDataPath, "_assets", "_clips");
        Directory.CreateDirectory(cache);
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Firebase", "bucket", "Resources", "clips", "Deep House"), Path.Combine(cache, "Deep House"));
        WithEmptyBucket(() =>
        {
            Fixture.Start();
            Fixture.Click(Buy + "LockedIcon");
            Player.Wait(0.5f);
            Assert.Equal("Deep House", Music.clip.name);
            Assert.True(Music.isPlaying);
            Fixture.NoErrors();

            // Cached clips loaded up front, with no request waiting on them.
            Fixture.Restart();
            DNBResourceManager resources = Facade.Instance.GetComponent<DNBResourceManager>();
            // Loading the cached clip finishes within one frame, and the preview then plays it at
            // once.
            resources.LoadLocalClipAsset(new List<string> { "Deep House" });
            Player.Frame();
            Assert.False(resources.isLoading);
            Fixture.Click(Buy + "LockedIcon");
            Assert.Equal("Deep House", Music.clip.name);
            Fixture.NoErrors();

            // A cached file that is no clip fails the preview, and so does the next request for it.
            File.WriteAllText(Path.Combine(cache, "Deep House"), "broken");
            Fixture.Restart();
            // Two rounds: the broken file's failure message shows each time and the load indicator
            // is gone.
            for (int i = 0; i < 2; i++)
            {
                Fixture.Click(Buy + "LockedIcon");
                Player.Wait(0.5f);
                Assert.Equal("load failed", Fixture.Text("pfb_MessagePanel(Clone)/Message"));
                Assert.False(Fixture.Shown(Buy + "bg/StageImage/LoadProgress"));
                Fixture.Click("pfb_MessagePanel(Clone)/CloseButton");
                Fixture.Click(Buy + "LockedIcon");
            }
            Fixture.NoErrors();
        });
    }

    [Fact]
    public void AClipInNoBundleCacheOrBucketFailsThePreviewAndTheTryGoesBackToTheMenu()
    {
        WithEmptyBucket(() =>
        {
            Fixture.Boot();
            StageFixture.BreakLine(5);
            Fixture.Click(Buy + "LockedIcon");
            Player.Wait(0.5f);
            // With the clip in none of bundle, cache or bucket, the preview shows "404 not found",
            // plays nothing and leaves the icon unchanged.
            Assert.Equal("404 not found", Fixture.Text("pfb_MessagePanel(Clone)/Message"));
            Assert.False(Fixture.Shown(Buy + "bg/StageImage/LoadProgress"));
            Assert.False(Music.isPlaying);
            Assert.Equal("icon_home_player", Fixture.Sprite(Buy + "LockedIcon/LockedIcon"));

            Fixture.Click("pfb_MessagePanel(Clone)/CloseButton");
            // Trying the stage then fails too: after 3 s the menu scene is still active, the Try
            // button still shows, menu music plays again and energy stays 15.
            Fixture.Click(Buy + "LockedPanel/UnlockByBuy/TryButton");
            Player.Wait(3);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.True(Fixture.Shown(Buy + "LockedPanel/UnlockByBuy/TryButton"));
            Assert.Equal("Beautiful Day", Music.clip.name);
            Assert.True(Music.isPlaying);
            Assert.Equal("15", Energy);
            Fixture.NoErrors();
        });
    }

    [Fact]
    public void TryPlaysTheBuyStageByRewardAdWithoutEnergy()
    {
        Fixture.Boot();
        StageFixture.BreakLine(5);
        Fixture.Click(Buy + "LockedPanel/UnlockByBuy/TryButton");
        Player.Wait(3);

        Opened("Stage_5");
        // Try loads the stage with its Deep House clip and spends no energy.
        Assert.Equal("Deep House", StageManager.Instance.GetComponent<AudioSource>().clip.name);
        Assert.Equal(15, PlayerPrefs.GetInt("Energy", 0));
        Fixture.NoErrors();
    }

    [Fact]
    public void TopPlaySpendsOneEnergyWithTheHeartAndOpensTheLastStage()
    {
        Fixture.Boot();
        StageFixture.BreakLine(0);
        // The First marker on the top Play button shows only until it is used, and stays hidden
        // after a restart.
        Assert.True(Fixture.Shown(Fixture.Home + "AllChanggedUI/Play/Canvas/First"));
        Fixture.Click(Fixture.Home + "AllChanggedUI/Play");

        Assert.False(Fixture.Shown(Fixture.Home + "AllChanggedUI/Play/Canvas/First"));
        // Play spends one energy, 15 to 14, with a heart animation, and stops menu music before
        // the stage opens 3 s later.
        Assert.Equal("14/15", Energy);
        Assert.True(Fixture.Shown("pfb_AnimElementPanel(Clone)/pfb_Heart4Deduct(Clone)"));
        Assert.False(Music.isPlaying);
        Player.Wait(3);
        Opened("Stage_0");

        Fixture.Restart();
        Assert.False(Fixture.Shown(Fixture.Home + "AllChanggedUI/Play/Canvas/First"));
        Assert.Equal("14/15", Energy);
        Fixture.NoErrors();
    }

    [Fact]
    public void WithNoEnergyPlayOpensTheEnergyShopInstead()
    {
        Fixture.Saved(("Energy", 0));
        Fixture.Click(Fixture.Play0);
        Player.Wait(3);

        // Without energy, Play opens the shop on its energy tab, stays in the menu and keeps the
        // music playing.
        Assert.True(IsOn(Shop + "EnergyTab"));
        Assert.Equal("0/15", Energy);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal("Beautiful Day", Music.clip.name);
        Assert.True(Music.isPlaying);
        Fixture.NoErrors();
    }

    [Fact]
    public void FinishingWithCrownsUnlocksTheCrownStagesOnReturnToTheMenu()
    {
        Fixture.Boot();
        StageFixture.BreakLine(0);
        StageFixture.BreakLine(1);
        Fixture.PlayStage0();
        Fixture.Finish();
        Assert.Equal("100%", Fixture.Text(Stage + "GameOverPanel/Body/ProgressCenter"));
        // No sound effect plays on the game-over panel; one plays once back in the menu.
        Assert.False(Fixture.SoundPlaying());
        Fixture.Click(Stage + "GameOverPanel/Body/QuitButton");
        // Quitting may first show a double-reward hint; a second click on Quit goes past it.
        if (Fixture.Shown(Stage + "GameOverPanel/DoubleRewardHint"))
        {
            Fixture.Click(Stage + "GameOverPanel/Body/QuitButton");
        }

        Assert.True(Fixture.SoundPlaying());
        // The run earned 2 crowns, meeting the first group's requirement of 2, so its three stages
        // appear in the unlock panel and their rows unlock at full alpha.
        Assert.Equal("2", Fixture.Text(Fixture.Items + "Crown/Count"));
        string[] names = { "Happy Corporate", "Soft Instrumental", "Summer Dance" };
        for (int i = 0; i < names.Length; i++)
        {
            Assert.Equal(names[i], Fixture.Text(Unlock + "Slot" + i + "/Name"));
            Assert.Equal("Anonymous", Fixture.Text(Unlock + "Slot" + i + "/Author"));
            Assert.True(Fixture.Shown(Group + "[" + i + "]/UnLockPanel/PlayButton"));
            Assert.Equal(1f, Player.Find(Group + "[" + i + "]/Label").GetComponent<Text>().color.a);
        }
        // The second group, needing 6, stays locked.
        Assert.True(Fixture.Shown(Fixture.Home + "pfb_StageGroup(Clone)[1]/pfb_StageButton(Clone)/LockedPanel"));
        // Stage 0's row now shows crown icons instead of its progress text.
        Assert.False(Fixture.Shown(Fixture.Home + "pfb_StageButton(Clone)[0]/UnLockPanel/StageProgressText"));
        Assert.Equal("icon_list_crown_hover", Fixture.Sprite(Fixture.Home + "pfb_StageButton(Clone)[0]/UnLockPanel/GotCrowns/Crown1"));

        Player.Wait(1);
        // Playing from the unlock panel closes it at once and opens Stage_1, spending one energy:
        // 15 to 14.
        Fixture.Click(Unlock + "Slot0/UnLockPanel/PlayButton");
        Assert.False(Fixture.Shown(Unlock + "Title"));
        Player.Wait(3);
        Opened("Stage_1");
        Assert.Equal(14, PlayerPrefs.GetInt("Energy", 0));
        Fixture.NoErrors();
    }
}
