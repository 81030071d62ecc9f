/*
 * Drives the game's store and shop panel through clicks on scene paths and checks what the player
 * would see: skin rows, diamond and free-ad purchases, equipping, shop tabs, counters and paid
 * packs. Every test starts with Fixture.Boot, and tests that check saved state call
 * Fixture.Restart and then reopen the screens they read, because the checks go by scene paths.
 * Purchases only succeed while the static Store.AnswersPaid flag is set, and BuyPaid sets it
 * around a single click. Most tests end with Fixture.NoErrors.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Polymer;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The store of skins and the shop panel, from the start as a player uses them.</summary>
public class StoreTests
{
    /// <summary>
    /// Prefix for the store's skin rows. Each row SkinN is expected to show exactly one of its
    /// Having, NoHaving or Free children at a time.
    /// </summary>
    const string Rows = "pfb_StorePanelRoot(Clone)/SkinList/Content/";
    const string Shop = "pfb_BuyPlayerItemPanel(Clone)/Panel/";
    const string Stage = Fixture.Stage;

    /// <summary>Listed by the screen: active, and not on a disabled canvas.</summary>
    static bool OnScreen(string path)
    {
        // The trailing space keeps a path from also matching a longer sibling, so a check for
        // Skin1 cannot be satisfied by a line for Skin10.
        return Array.Exists(Player.Screen().Split('\n'), line => line.StartsWith(path + " "));
    }

    /// <summary>
    /// Restart does not reopen the store here, so tests that restart click StoreTab again
    /// themselves before reading rows.
    /// </summary>
    static void OpenStore()
    {
        Fixture.Boot();
        Fixture.Click(Fixture.Tabs + "StoreTab");
    }

    /// <summary>A purchase while the store stand-in answers paid; it is set back whatever happens.</summary>
    static void BuyPaid(string button)
    {
        // Sets the flag just for one click. The finally block clears it even when the click
        // throws, so a later unpaid purchase in another test is not granted by mistake.
        Store.AnswersPaid = true;
        try
        {
            Fixture.Click(Shop + button);
        }
        finally
        {
            Store.AnswersPaid = false;
        }
    }

    [Fact]
    public void EachSkinRowShowsItsOwnNamePriceAndOption()
    {
        OpenStore();

        // Starting catalogue: Skin0 is owned and equipped, Skin1 costs 100 diamonds, and Skin2 is
        // free.
        Assert.Equal("Shining  Dot", Fixture.Text(Rows + "Skin0/Name"));
        Assert.Equal("Equipped", Fixture.Text(Rows + "Skin0/Having/Equipped/Text"));
        Assert.False(Fixture.Shown(Rows + "Skin0/NoHaving") || Fixture.Shown(Rows + "Skin0/Free"));

        Assert.Equal("Neon Ring", Fixture.Text(Rows + "Skin1/Name"));
        Assert.Equal("100", Fixture.Text(Rows + "Skin1/NoHaving/Diamond/Diamond/Image/Num"));
        Assert.False(Fixture.Shown(Rows + "Skin1/Having") || Fixture.Shown(Rows + "Skin1/Free"));

        Assert.Equal("Snow Flake", Fixture.Text(Rows + "Skin2/Name"));
        Assert.Equal("Free", Fixture.Text(Rows + "Skin2/Free/Text"));
        Assert.False(Fixture.Shown(Rows + "Skin2/Having") || Fixture.Shown(Rows + "Skin2/NoHaving"));
        Fixture.NoErrors();
    }

    [Fact]
    public void ASkinBoughtWithDiamondsTakesThePriceAndTooFewOpenTheDiamondShop()
    {
        OpenStore();

        // With 0 diamonds, the price button opens the shop on its diamond page and the row stays
        // unbought.
        Fixture.Click(Rows + "Skin1/NoHaving/Diamond");
        Assert.True(OnScreen(Shop + "DiamondPage/Diamond100"));
        Assert.True(Fixture.Shown(Rows + "Skin1/NoHaving/Diamond"));
        // Five reward ads, each given two seconds to finish, must add up to exactly 100, the
        // skin's price.
        for (int i = 0; i < 5; i++)
        {
            Fixture.Click(Shop + "DiamondPage/FreeDiamondAd");
            Player.Wait(2);
        }
        Fixture.Click(Shop + "CloseButton");
        Assert.Equal("100", Fixture.Text(Fixture.Items + "Diamond/Count"));

        // This time the balance covers the price, so 100 − 100 leaves 0, the row moves to Having
        // and the shop stays closed.
        Fixture.Click(Rows + "Skin1/NoHaving/Diamond");

        Assert.Equal("0", Fixture.Text(Fixture.Items + "Diamond/Count"));
        Assert.Equal("Equip", Fixture.Text(Rows + "Skin1/Having/Equipped/Text"));
        Assert.False(Fixture.Shown(Rows + "Skin1/NoHaving") || Fixture.Shown(Shop));
        // After the restart, the owned skin and the spent balance must both come back from saved
        // state.
        Fixture.Restart();
        Fixture.Click(Fixture.Tabs + "StoreTab");
        Assert.Equal("Equip", Fixture.Text(Rows + "Skin1/Having/Equipped/Text"));
        Assert.Equal("0", Fixture.Text(Fixture.Items + "Diamond/Count"));
        Fixture.NoErrors();
    }

    [Fact]
    public void AFreeSkinIsOwnedAfterItsRewardAd()
    {
        OpenStore();

        // The reward ad finishes within the click, so the row reads Equip right after it.
        Fixture.Click(Rows + "Skin2/Free");

        Assert.Equal("Equip", Fixture.Text(Rows + "Skin2/Having/Equipped/Text"));
        Assert.False(Fixture.Shown(Rows + "Skin2/Free"));
        Fixture.Restart();
        Fixture.Click(Fixture.Tabs + "StoreTab");
        Assert.Equal("Equip", Fixture.Text(Rows + "Skin2/Having/Equipped/Text"));
        Assert.False(Fixture.Shown(Rows + "Skin2/Free"));
        Fixture.NoErrors();
    }

    [Fact]
    public void EquippingASkinSelectsItAndEveryOtherOwnedRowOffersEquip()
    {
        OpenStore();
        Fixture.Click(Rows + "Skin2/Free");

        // Only one row can read Equipped; equipping Skin2 turns the starting Skin0 back to Equip.
        Fixture.Click(Rows + "Skin2/Having/Equipped");

        Assert.Equal("Equipped", Fixture.Text(Rows + "Skin2/Having/Equipped/Text"));
        Assert.Equal("Equip", Fixture.Text(Rows + "Skin0/Having/Equipped/Text"));
        Fixture.Restart();
        Fixture.Click(Fixture.Tabs + "StoreTab");
        Assert.Equal("Equipped", Fixture.Text(Rows + "Skin2/Having/Equipped/Text"));
        Assert.Equal("Equip", Fixture.Text(Rows + "Skin0/Having/Equipped/Text"));
        Fixture.NoErrors();
    }

    [Fact]
    public void TheShopOpensOnTheAskedTabWithBalancesAndClosesBackToTheItemBar()
    {
        OpenStore();
        string[] tabs = { "Diamond", "Energy", "Revive" };
        // OnScreen is used for the free-ad buttons so that a page hidden by a disabled canvas
        // counts as not open; exactly the asked tab's button must be listed.
        Action<string> onTab = tab =>
        {
            foreach (string other in tabs)
            {
                Assert.Equal(other == tab, OnScreen(Shop + other + "Page/Free" + other + "Ad"));
            }
            // The starting balances are 0 diamonds, 15 energy and 2 revives, with no unlimited
            // badges.
            Assert.Equal("0", Fixture.Text(Shop + "DiamondNum"));
            Assert.Equal("15", Fixture.Text(Shop + "EnergyNum"));
            Assert.Equal("2", Fixture.Text(Shop + "ReviveNum"));
            Assert.False(Fixture.Shown(Shop + "EnergyUnlimited") || Fixture.Shown(Shop + "ReviveUnlimited"));
        };

        Fixture.Click(Fixture.Items + "Energy");
        onTab("Energy");
        // The item bar's Resurrection button opens the Revive tab.
        Fixture.Click(Fixture.Items + "Resurrection");
        onTab("Revive");
        Fixture.Click(Fixture.Items + "Diamond");
        onTab("Diamond");
        Fixture.Click(Shop + "CloseButton");
        Assert.False(Fixture.Shown(Shop));
        // With the store screen open, the item bar shows Crown in place of Resurrection.
        Assert.True(Fixture.Shown(Fixture.Items + "Crown") && !Fixture.Shown(Fixture.Items + "Resurrection"));

        // The store's own buy button opens the shop on the Energy tab.
        Fixture.Click("pfb_StorePanelRoot(Clone)/ToBuyItemPanel");
        onTab("Energy");
        Fixture.NoErrors();
    }

    [Fact]
    public void FreeItemsFlyInAndTheCountersRiseAsTheyLand()
    {
        Fixture.Boot();
        Fixture.Click(Fixture.Items + "Energy");
        Fixture.Click(Shop + "EnergyPage/FreeEnergyAd");
        HashSet<string> seen = new HashSet<string>();
        // Samples the counter over 120 frames. Seeing 15 first, 25 at the end and more than two
        // distinct values means the count rose in steps as items landed, not in one jump.
        for (int i = 0; i < 120; i++)
        {
            seen.Add(Fixture.Text(Fixture.Items + "Energy/Count"));
            Player.Frame();
        }
        Assert.Equal("25", Fixture.Text(Fixture.Items + "Energy/Count"));
        Assert.Contains("15", seen);
        Assert.True(seen.Count > 2, "rose at once: " + string.Join(", ", seen));
        Fixture.NoErrors();
    }

    [Fact]
    public void APackIsGrantedOnlyWhenTheStoreAnswersPaid()
    {
        Fixture.Boot();
        Fixture.Click(Fixture.Items + "Diamond");
        // Without AnswersPaid, the purchase grants nothing even after a second, and the
        // first-purchase flag stays set.
        Fixture.Click(Shop + "DiamondPage/Diamond100");
        Player.Wait(1);
        Assert.Equal("0", Fixture.Text(Shop + "DiamondNum"));
        Assert.False(Fixture.Shown("pfb_CongratulationPanel(Clone)"));
        Assert.True(Facade.Instance.isFirstPurchase);

        // A paid purchase adds 100 to both displays, shows the congratulation panel and clears the
        // first-purchase flag, and that change survives a restart.
        BuyPaid("DiamondPage/Diamond100");

        Assert.Equal("100", Fixture.Text(Shop + "DiamondNum"));
        Assert.Equal("100", Fixture.Text(Fixture.Items + "Diamond/Count"));
        Assert.Equal("DIAMOND", Fixture.Text("pfb_CongratulationPanel(Clone)/CongratulationText"));
        Assert.Equal("100", Fixture.Text("pfb_CongratulationPanel(Clone)/GetNum"));
        Assert.False(Facade.Instance.isFirstPurchase);
        Fixture.Restart();
        Assert.False(Facade.Instance.isFirstPurchase);
        Assert.Equal("100", Fixture.Text(Fixture.Items + "Diamond/Count"));
        Fixture.NoErrors();
    }

    [Fact]
    public void TheOneDayHeartPackSpendsNoEnergyUntilItExpires()
    {
        Fixture.Boot();
        StageFixture.BreakLine(0);
        Fixture.Click(Fixture.Items + "Energy");
        BuyPaid("EnergyPage/Heart1Day");

        Assert.True(Fixture.Shown(Shop + "EnergyUnlimited") && !Fixture.Shown(Shop + "EnergyNum"));
        Fixture.Click(Shop + "CloseButton");
        Assert.True(Fixture.Shown(Fixture.Items + "Energy/Unlimited") && !Fixture.Shown(Fixture.Items + "Energy/Count"));
        Player.Wait(1);
        // A one-day countdown after about a second reads 23:59:5x.
        Assert.StartsWith("23:59:5", Fixture.Text(Fixture.Items + "Energy/TimeCount/Text"));
        Fixture.PlayStage0();
        Fixture.ToGameOver();

        // A day later, seconds before the pack runs out.
        Player.Quit();
        // The expiry is saved as DateTime ticks under the key the game reads, three seconds ahead,
        // while the player is quit. After the restart the countdown starts at 00:00:0x.
        DateTime expiry = DateTime.Now + TimeSpan.FromSeconds(3);
        PlayerPrefs.SetString("ExpirationTime4Heart", expiry.Ticks.ToString());
        Fixture.Restart();
        StageFixture.BreakLine(0);
        Assert.True(Fixture.Shown(Fixture.Items + "Energy/Unlimited"));
        Assert.StartsWith("00:00:0", Fixture.Text(Fixture.Items + "Energy/TimeCount/Text"));
        // Waits on the real clock until the expiry has passed, then one frame lets the item bar
        // notice.
        while (DateTime.Now <= expiry)
        {
            Thread.Sleep(50);
        }
        Player.Frame();

        Assert.False(Fixture.Shown(Fixture.Items + "Energy/Unlimited") || Fixture.Shown(Fixture.Items + "Energy/TimeCount"));
        // Energy returns to the normal count of 15. Playing stage 0 spends one, giving 14/15, and
        // a refill timer appears in a two-field format whose first field is 01 or 02.
        Assert.Equal("15", Fixture.Text(Fixture.Items + "Energy/Count"));
        Fixture.Click(Fixture.Play0);
        Assert.Equal("14/15", Fixture.Text(Fixture.Items + "Energy/Count"));
        Assert.Matches("^0[12]:[0-5][0-9]$", Fixture.Text(Fixture.Items + "Energy/TimeCount/Text"));
        Fixture.NoErrors();

        // A pack bought with no energy left: the stage is restarted from its game over all the same.
        Fixture.Saved((DateTime.Now + TimeSpan.FromDays(1)).Ticks, ("Energy", 0));
        StageFixture.BreakLine(0);
        Fixture.PlayStage0();
        Fixture.ToGameOver();
        Fixture.Click(Stage + "GameOverPanel/Body/RestartButton");
        Player.Wait(1);
        Assert.False(Fixture.Shown(Shop));
        Assert.True(Fixture.Shown(Stage + "StartByWaitPlayerInputPanel"));
        Assert.Equal(0, PlayerPrefs.GetInt("Energy", -1));
        Fixture.NoErrors();
    }

    /// <summary>Interstitials shown over the nine game overs that reach the first one on a first start.</summary>
    static int InterstitialsOverNineGameOvers(bool removeAds)
    {
        Fixture.Boot();
        StageFixture.BreakLine(0);
        int shown = 0;
        // Chains to the previous callback so counting does not replace the existing interstitial
        // handling.
        Action<string, string> show = UPSDK.UPInterstitialDidShowCallback;
        UPSDK.UPInterstitialDidShowCallback = (id, msg) => { shown++; show(id, msg); };
        if (removeAds)
        {
            Fixture.Click(Fixture.Items + "Diamond");
            BuyPaid("DiamondPage/RemoveAds");
            Fixture.Click(Shop + "CloseButton");
        }
        Fixture.PlayStage0();
        // Nine game-over and restart cycles from a first start, each waiting a second and then
        // tapping to begin again.
        for (int i = 0; i < 9; i++)
        {
            Fixture.ToGameOver();
            Fixture.Click(Stage + "GameOverPanel/Body/RestartButton");
            Player.Wait(1);
            Fixture.Click(Stage + "StartByWaitPlayerInputPanel");
        }
        Fixture.NoErrors();
        return shown;
    }

    [Fact]
    public void RemovingAdsStopsInterstitials()
    {
        // Without the pack, exactly one interstitial appears in the nine game overs; after buying
        // RemoveAds, none do.
        Assert.Equal(1, InterstitialsOverNineGameOvers(false));
        Assert.Equal(0, InterstitialsOverNineGameOvers(true));
    }
}
