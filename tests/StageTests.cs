/*
 * Plays every stage from the menu through the fixture's stages and checks what the screen, the
 * score and the saved values show afterwards. Each scenario first calls Play, which writes the
 * saved game, registers the stage builder as Stage_0 and then plays stage 0. Taps are timed
 * against the player's y position on the stage. Assertions read panel texts by path under the
 * Stage root, and read the manager's score and combo directly. A single test may run several
 * scenarios in a row, each opening the game again through Play.
 */
using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Stage play from the menu's Play, on the stages StageFixture builds: taps, scores, death, revive,
/// pause and game over.
/// </summary>
public class StageTests
{
    /// <summary>
    /// Every panel path below is built on this root, so a renamed canvas object changes only this
    /// constant.
    /// </summary>
    const string Root = Fixture.Stage;
    const string Listener = Root + "StageControllerInputListener";
    const string Panel = Root + "UpdateCanvas/StageStatePanel/";
    const string Revive = Root + "RevivePanel/";
    const string Over = Root + "GameOverPanel/";

    /// <summary>Opens the game on a saved game holding these values and plays stage 0 from the menu.</summary>
    static void Play(Action stage, params (string key, int value)[] saved)
    {
        // The saved values are written before the stage is registered and played, so the game
        // reads them when it opens.
        Fixture.Saved(saved);
        stage();
        Fixture.PlayStage0();
    }

    /// <summary>As Play, on a saved game whose one-day heart pack runs for another day.</summary>
    static void PlayWithHeartPack(params (string key, int value)[] saved)
    {
        // The first argument is the expiry as DateTime ticks, one day from now, so the pack is
        // still running during the test.
        Fixture.Saved((DateTime.Now + TimeSpan.FromDays(1)).Ticks, saved);
        StageFixture.BreakLine(0);
        Fixture.PlayStage0();
    }

    static string Score
    {
        get { return Fixture.Text(Panel + "Score"); }
    }

    /// <summary>The stage's song time.</summary>
    static float Music()
    {
        // The song time is a private field, so it is read by reflection from the live StageManager
        // instance.
        return (float)typeof(StageManager).GetField("clipTimeCount", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(StageManager.Instance);
    }

    /// <summary>Breaks the first beat point, runs into the second and waits for the revive offer.</summary>
    static void DieAfterTheFirstPoint()
    {
        // The point at 3 breaks, and the tap at 4.6 falls before the point at 7, so the player
        // runs into it after passing the revive point at 0.5.
        Fixture.Hit(0);
        Fixture.TapAt(4.6f);
        Player.Wait(1.2f);
    }

    static string Item(string name)
    {
        return Fixture.Text(Fixture.Items + name + "/Count");
    }

    [Fact]
    public void BreakLineTapsScoreOnTheBeatPointsAndPickUpCrownsAndDiamonds()
    {
        Play(() => StageFixture.BreakLine(0));
        Assert.Equal("0", Score);
        Assert.Equal("0%", Fixture.Text(Panel + "Progress"));
        Color start = Camera.main.backgroundColor;
        // A perfect hit scores 10 plus 2 for each hit already in the combo, so the steps are 10,
        // 12, 14, 16 and 18.
        string[] scores = { "10", "22", "36", "52", "70" };
        for (int i = 0; i != 5; i++)
        {
            if (i == 2)
            {
                while (Fixture.At.y < StageFixture.Points[2] - 0.3f)
                {
                    Player.Frame();
                }
                // The J key, pressed 0.3 before the point at 11 is reached, is taken as the tap
                // and still keeps the perfect run going.
                Player.Key(KeyCode.J);
                Player.Wait(0.2f);
            }
            else
            {
                Fixture.Hit(i);
            }
            Assert.Equal(scores[i], Score);
        }
        // After five perfect hits in a row the label carries the count.
        Assert.Contains("\"PERFECT x5\"", Player.Screen());
        Player.Wait(0.6f);
        Assert.NotEqual(start, Camera.main.backgroundColor);
        Assert.NotEqual("0%", Fixture.Text(Panel + "Progress"));
        Assert.False(Fixture.Shown("Stage/Crown"));

        Fixture.Hit(5, 0.3f);
        Assert.Equal("78", Score);
        Assert.Contains("\"GOOD\"", Player.Screen());
        // A GOOD hit at offset 0.3 adds 8 (70 to 78) and resets the combo to zero.
        Assert.Equal(0, StageManager.Instance.combo);
        Player.Wait(0.5f);
        Assert.False(Fixture.Shown("Stage/Diamond"));
        Fixture.NoErrors();

        // The points at 7 and 11 form a group: it scores 2 a point once both are hit, and the
        // point after it is the next one expected.
        Play(() => StageFixture.BreakLine(0, grouped: true));
        // Hitting 3 scores 10 and hitting 7 adds nothing yet. Hitting 11 completes the group and
        // adds 2 for each of its 2 points (14). Hitting 15 then adds 16, which is 10 plus a bonus
        // of 6 for a combo of 3.
        string[] groupScores = { "10", "10", "14", "30" };
        for (int i = 0; i != 4; i++)
        {
            Fixture.Hit(i);
            Assert.Equal(groupScores[i], Score);
        }
        Fixture.NoErrors();
    }

    [Fact]
    public void HitBandsScoreByDistanceFromTheCentreAndTheComboBonusStopsAt40()
    {
        Play(() => StageFixture.BreakLine(0));
        // The further the tap is from the centre, the less it adds: 0.9 off adds 2, 0.7 adds 4,
        // 0.5 adds 6 and 0.3 adds 8. None of these bands counts toward the combo.
        float[] offsets = { -0.9f, 0.7f, -0.5f, 0.3f };
        string[] scores = { "2", "6", "12", "20" };
        for (int i = 0; i != 4; i++)
        {
            Fixture.Hit(i, offsets[i]);
            Assert.Equal(scores[i], Score);
            Assert.Equal(0, StageManager.Instance.combo);
        }
        // With the combo set to 19, a perfect hit adds 10 + 2 × 19 = 48, so 20 becomes 68.
        StageManager.Instance.combo = 19;
        Fixture.Hit(4);
        Assert.Equal("68", Score);
        // With a combo of 24 the bonus would be 48 but is capped at 40, so the hit adds 50 (68 to
        // 118). An offset of 0.15 still counts as perfect and raises the combo to 25.
        StageManager.Instance.combo = 24;
        Fixture.Hit(5, -0.15f);
        Assert.Equal("118", Score);
        Assert.Equal(25, StageManager.Instance.combo);
        Fixture.NoErrors();
    }

    [Fact]
    public void JumpAndSnakeStagesScoreAndEndInDeath()
    {
        Play(() => StageFixture.Jump(0));
        // The tap at 3.2 lies inside the point's window of 3.1 to 3.5, so it scores 6 and shows
        // PERFECT.
        Fixture.TapAt(3.2f);
        Assert.Equal("6", Score);
        Assert.Contains("\"PERFECT\"", Player.Screen());
        Player.Wait(0.8f);
        // Passing y 5 means the jump cleared the spike at 4.
        Assert.True(Fixture.At.y > 5);
        Player.Wait(2);
        // Without a second tap, the spike at 8 kills the cube, and the game over shows within the
        // next 2 seconds.
        Assert.True(Fixture.Shown(Over + "Body"));
        Player.Wait(3);
        // The game over score counts up, so it reads 6 only after a few seconds.
        Assert.Equal("6", Fixture.Text(Over + "Body/Score"));
        Fixture.NoErrors();

        // Running off the ground's far end (y 12, plus half the cube) keeps the frame's step.
        Play(() => StageFixture.Jump(0));
        // The second tap, at 7.2, jumps the spike at 8, so the run reaches the ground's end.
        Fixture.TapAt(3.2f);
        Fixture.TapAt(7.2f);
        // This is the distance covered in one frame, assuming 60 frames a second.
        float step = JumpStageController.moveSpeed / 60;
        // The loop stops on the last frame before y would reach 12.16. The one frame after that
        // must still move by a full step, to within 3 decimals.
        while (Fixture.At.y + step < 12.16f)
        {
            Player.Frame();
        }
        float y = Fixture.At.y;
        Player.Frame();
        Assert.Equal(y + step, Fixture.At.y, 3);
        Fixture.NoErrors();

        Play(() => StageFixture.Snake(0));
        // The tap comes at the first path point at x -1, scores 10 and turns the snake. By 0.2
        // seconds later it is heading right, past x -0.5.
        Fixture.TapAt(0.97f);
        Assert.Equal("10", Score);
        Assert.True(Fixture.At.x < -0.9f);
        Player.Wait(0.2f);
        Assert.True(Fixture.At.x > -0.5f);
        // With no further tap, the run ends within 2 seconds and the game over shows.
        Player.Wait(2);
        Assert.True(Fixture.Shown(Over + "Body"));
        Fixture.NoErrors();

        // Revived at the second point, its tap count starts again from zero; passing the last
        // point untapped adds the full bonus of 100 to the 10 scored before.
        Play(() => StageFixture.Snake(0, true));
        Fixture.TapAt(0.97f);
        Player.Wait(2.2f);
        Fixture.Click(Revive + "ContinueButton");
        Player.Wait(1);
        Fixture.Click(Root + "ContinueWherePlayerInputPanel");
        while (!Fixture.Shown(Over + "Body"))
        {
            Player.Frame();
        }
        // The score is checked on the manager, because the game over text counts up over time.
        Assert.Equal(110, StageManager.Instance.score);
        Fixture.NoErrors();
    }

    [Fact]
    public void DeathOffersTheReviveCoinAndRevivingReturnsToTheLastRevivePoint()
    {
        // A saved best progress of 3 makes the hint ask for 1% more once the run dies at 2%.
        Play(() => StageFixture.BreakLine(0), ("StageProgress0", 3));
        Fixture.Hit(0);
        Fixture.Hit(1);
        Fixture.Hit(2);
        // After hitting the points at 3, 7 and 11, this tap is timed so that the player runs into
        // the point at 15. The boom effect shows at once, and the revive panel only after about a
        // second.
        Fixture.TapAt(12.6f);
        Player.Wait(0.1f);
        Assert.True(Fixture.Shown("PoolManager/pfb_LineStageBoomEffect(Clone)"));
        Assert.False(Fixture.Shown(Revive + "Progress"));
        Player.Wait(1.2f);
        Assert.Equal("2%", Fixture.Text(Revive + "Progress"));
        Assert.Equal("Need 1% more to get New Best!", Fixture.Text(Revive + "Hint"));
        Assert.False(Fixture.Shown(Revive + "ContinueByRewardButton"));
        Assert.Equal("2", Item("Resurrection"));
        // The run has already spent one energy point, and the revive offer uses a coin, of which 2
        // are held.
        Assert.Equal("14/15", Item("Energy"));

        Fixture.Click(Revive + "ContinueButton");
        Player.Wait(1);
        Assert.False(Fixture.Shown(Revive + "Progress"));
        // Reviving returns the player to the later revive point, (1.38, 10.4), because it was
        // passed before the death.
        Assert.Equal(new Vector2(StageFixture.Side, 10.4f), Fixture.At);
        // The score goes back to 22, the score held when the player reached that revive point,
        // before the point at 11 was hit.
        Assert.Equal("22", Score);
        // The crown at y 10 was picked up before the revive point, so it stays hidden after
        // reviving.
        Assert.False(Fixture.Shown("Stage/Crown"));
        Fixture.Click(Root + "ContinueWherePlayerInputPanel");
        Player.Wait(3);
        // Continuing spends one coin and one more energy point.
        Assert.Equal("1", Item("Resurrection"));
        Assert.Equal("13/15", Item("Energy"));
        Player.Wait(3.5f);
        // A second death, with no taps after the revive, shows the panel with a skip button, and
        // letting it run on ends in game over.
        Assert.True(Fixture.Shown(Revive + "SkipButton"));
        Player.Wait(7);
        Assert.False(Fixture.Shown(Revive + "Progress"));
        Assert.True(Fixture.Shown(Over + "Body"));
        Fixture.NoErrors();

        // A stage without beat points: a tap runs into nothing, and the revive returns to the point.
        Play(() => StageFixture.BreakLine(0, points: false));
        Fixture.TapAt(1);
        Player.Wait(1.2f);
        Fixture.Click(Revive + "ContinueButton");
        Player.Wait(1);
        Assert.Equal(new Vector2(StageFixture.Side, 0.5f), Fixture.At);
        Fixture.NoErrors();
    }

    [Fact]
    public void RevivingIsByRewardAdWithoutCoinsThenBy20DiamondsThenNotAtAll()
    {
        // With no coins the hint changes, only the reward button offers the revive, and the ad
        // leaves 3 coins and 13 energy.
        Play(() => StageFixture.BreakLine(0), ("Resurrection", 0));
        DieAfterTheFirstPoint();
        Assert.Equal("Continue from the last checkpoint?", Fixture.Text(Revive + "Hint"));
        Assert.False(Fixture.Shown(Revive + "ContinueButton"));
        Fixture.Click(Revive + "ContinueByRewardButton");
        Player.Wait(1);
        Assert.True(Fixture.Shown(Root + "ContinueWherePlayerInputPanel"));
        Assert.Equal(3, PlayerPrefs.GetInt("Resurrection", -1));
        Assert.Equal(13, PlayerPrefs.GetInt("Energy", -1));

        // A daily reward count of 15 hides the reward button, so the revive costs 20 of the 30
        // diamonds.
        Play(() => StageFixture.BreakLine(0), ("Resurrection", 0), ("RewardCount4Day", 15), ("Diamond", 30));
        DieAfterTheFirstPoint();
        Assert.False(Fixture.Shown(Revive + "ContinueByRewardButton"));
        Fixture.Click(Revive + "ContinueByDiamondButton");
        Player.Wait(1);
        // After the diamond revive, the next death goes straight to game over.
        Assert.Equal(10, PlayerPrefs.GetInt("Diamond", -1));
        Assert.Equal(13, PlayerPrefs.GetInt("Energy", -1));
        Fixture.Click(Root + "ContinueWherePlayerInputPanel");
        Fixture.TapAt(0.6f);
        Player.Wait(1.2f);
        Assert.False(Fixture.Shown(Revive + "Progress"));
        Assert.True(Fixture.Shown(Over + "Body"));
        Fixture.NoErrors();

        // The last energy point is spent on the run: 20 diamonds do not revive, the game is over and
        // only the run's 2 diamonds are added.
        Play(() => StageFixture.BreakLine(0), ("Resurrection", 0), ("RewardCount4Day", 15), ("Diamond", 30), ("Energy", 1));
        DieAfterTheFirstPoint();
        Assert.True(Fixture.Shown(Over + "Body"));
        Assert.False(Fixture.Shown(Revive + "Progress"));
        Assert.Equal(32, PlayerPrefs.GetInt("Diamond", -1));
        Fixture.NoErrors();

        // With unlimited hearts, no energy is needed to revive by reward ad or by diamonds.
        PlayWithHeartPack(("Resurrection", 0), ("Energy", 0));
        DieAfterTheFirstPoint();
        Fixture.Click(Revive + "ContinueByRewardButton");
        Player.Wait(1);
        Assert.False(Fixture.Shown("pfb_BuyPlayerItemPanel(Clone)/Panel"));
        Assert.True(Fixture.Shown(Root + "ContinueWherePlayerInputPanel"));
        Assert.Equal(3, PlayerPrefs.GetInt("Resurrection", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("Energy", -1));
        Fixture.NoErrors();

        PlayWithHeartPack(("Resurrection", 0), ("RewardCount4Day", 15), ("Diamond", 30), ("Energy", 0));
        DieAfterTheFirstPoint();
        Assert.False(Fixture.Shown(Over + "Body"));
        Fixture.Click(Revive + "ContinueByDiamondButton");
        Player.Wait(1);
        Assert.True(Fixture.Shown(Root + "ContinueWherePlayerInputPanel"));
        Assert.Equal(10, PlayerPrefs.GetInt("Diamond", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("Energy", -1));
        Fixture.NoErrors();
    }

    [Fact]
    public void AMissShowsMissAndADeathBeforeAnyRevivePointEndsTheRun()
    {
        Play(() => StageFixture.BreakLine(0));
        // This death at 0.02 comes before the first revive point at 0.5, so no revive is offered.
        Fixture.TapAt(0.02f);
        Player.Wait(1.2f);
        Assert.False(Fixture.Shown(Revive + "Progress"));
        Assert.True(Fixture.Shown(Over + "Body"));

        Fixture.Click(Over + "Body/RestartButton");
        Player.Wait(1);
        Fixture.Click(Root + "StartByWaitPlayerInputPanel");
        Player.Wait(1.5f);
        // After the restart, an untapped point shows Miss. The later death, past a revive point,
        // offers the continue button.
        Assert.Contains("\"Miss\"", Player.Screen());
        Player.Wait(2.4f);
        Assert.True(Fixture.Shown(Revive + "ContinueButton"));
        Fixture.NoErrors();
    }

    [Fact]
    public void PauseShowsProgressAndResumesRestartsOrGoesHome()
    {
        // Paused inside the music's delayed start (0.7 s in), or before the stage moves (0.2 s in),
        // then resumed: the music stays 0.5 s behind the song time.
        foreach (float[] wait in new[] { new[] { 0.7f, 1, 0.6f }, new[] { 0.2f, 3, 1.5f } })
        {
            Play(() => StageFixture.BreakLine(0));
            Player.Wait(wait[0]);
            Fixture.Click(Listener + "/Root/PauseButton");
            Player.Wait(wait[1]);
            Fixture.Click(Root + "PausePanel/ResumeButton");
            Fixture.Click(Root + "ContinueWherePlayerInputPanel");
            Player.Wait(wait[2]);
            // In both cases the audio lags the song time by the manager's delay of 0.5 seconds, to
            // within 3 decimals.
            Assert.Equal(Music() - 0.5f, StageManager.Instance.audioSource.time, 3);
        }

        Play(() => StageFixture.BreakLine(0));
        Fixture.Hit(0);
        Fixture.Click(Listener + "/Root/PauseButton");
        Assert.Equal(Fixture.Text(Panel + "Progress"), Fixture.Text(Root + "PausePanel/Progress"));
        Vector2 paused = Fixture.At;
        Player.Wait(1);
        // The player does not move while the game is paused.
        Assert.Equal(paused, Fixture.At);
        Fixture.Click(Root + "PausePanel/ResumeButton");
        Assert.False(Fixture.Shown(Root + "PausePanel"));
        Fixture.Click(Root + "ContinueWherePlayerInputPanel");
        Fixture.Hit(1);
        Assert.Equal("22", Score);

        // Pausing and resuming the application brings up the pause panel instead of resuming play.
        Player.Pause(true);
        Player.Pause(false);
        Assert.True(Fixture.Shown(Root + "PausePanel"));
        Fixture.Click(Root + "PausePanel/RestartButton");
        Player.Wait(1.5f);
        Assert.Equal("0", Score);
        Assert.Equal(new Vector2(StageFixture.Side, 0), Fixture.At);
        Fixture.Click(Root + "StartByWaitPlayerInputPanel");
        Fixture.Hit(0);
        Fixture.Click(Listener + "/Root/PauseButton");
        Fixture.Click(Root + "PausePanel/HomeButton");
        Player.Wait(2);
        Assert.True(Fixture.Shown(Fixture.Play0));
        // Leaving for the menu after a restart leaves 14 of 15 energy.
        Assert.Equal("14/15", Item("Energy"));
        Fixture.NoErrors();
    }

    [Fact]
    public void FinishingShowsTheGameOverWithItsRewards()
    {
        // Stage 1 is registered as well, so the next-stage button has a scene to load.
        Play(() => { StageFixture.BreakLine(0); StageFixture.BreakLine(1); });
        for (int i = 0; i != StageFixture.Points.Length; i++)
        {
            Fixture.Hit(i);
        }
        while (!Fixture.Shown(Over + "Body"))
        {
            Player.Frame();
        }
        // The score counts up from 0 and reaches 90 (10 + 12 + 14 + 16 + 18 + 20) after a few
        // seconds.
        Assert.Equal("0", Fixture.Text(Over + "Body/Score"));
        Player.Wait(8);
        Assert.Equal("90", Fixture.Text(Over + "Body/Score"));
        Assert.True(Fixture.Shown(Over + "Body/NewBest"));
        Assert.Equal("100%", Fixture.Text(Over + "Body/ProgressCenter"));
        // All 5 diamonds on the path are collected. Only the crown at x 1.38 lies on the player's
        // line, so one crown shows.
        Assert.Equal("5/20", Fixture.Text(Over + "Body/GotDiamond"));
        Assert.True(Fixture.Shown(Over + "Body/Crowns/Crown1"));
        Assert.False(Fixture.Shown(Over + "Body/Crowns/Crown2"));
        // The double reward button adds another 15 diamonds (30), and the free diamond button adds
        // 20 more (50).
        Assert.Equal("15", Item("Diamond"));
        Assert.Equal("15", Item("Energy"));
        Fixture.Click(Over + "Body/DoubleRewardButton");
        Player.Wait(5);
        Assert.Equal("30", Item("Diamond"));
        Fixture.Click(Over + "FreeDiamondButton");
        Player.Wait(5);
        Assert.Equal("50", Item("Diamond"));

        Fixture.Click(Over + "Body/RestartButton");
        Player.Wait(1);
        // A restart from the game over spends one energy point.
        Assert.Equal(14, PlayerPrefs.GetInt("Energy", -1));
        Fixture.Click(Root + "StartByWaitPlayerInputPanel");
        // Once stage 1 is unlocked, finishing again shows neither the double reward button nor the
        // restart button, and no diamonds are added.
        UnityEngine.Object.FindObjectOfType<PlayerData>().SetStageUnlocked("1", 1);
        Fixture.Finish();
        Assert.False(Fixture.Shown(Over + "Body/DoubleRewardButton") || Fixture.Shown(Over + "Body/RestartButton"));
        Assert.Equal("50", Item("Diamond"));
        Fixture.Click(Over + "Body/NextStageButton");
        Player.Wait(3);
        Assert.Equal(1, StageManager.Instance.stageID);
        Assert.True(Fixture.Shown(Root + "StartByWaitPlayerInputPanel"));
        Fixture.NoErrors();
    }
}
