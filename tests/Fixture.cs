using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Shared fixtures: a fresh world with its own persistent folder, and the start through the host's
/// Setup builder, as a player opens the game.
/// </summary>
static class Fixture
{
    public const string Home = "pfb_HomePanel(Clone)/Root/StageList/Viewport/";
    public const string Items = "pfb_PlayerItemPanel(Clone)/Root/List/";
    public const string Tabs = "pfb_StageMenuPanelRoot(Clone)/TabCanvas/Tabs/";
    public const string Stage = "pfb_StagePanelRoot(Clone)/";
    public const string Play0 = Home + "pfb_StageButton(Clone)[0]/UnLockPanel/PlayButton";

    /// <summary>An empty world whose persistent folder is new: a first install.</summary>
    public static void Fresh()
    {
        Console.SetError(TextWriter.Null);
        Player.Reset();
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
    }

    /// <summary>Opens the game on a first install and waits for the menu.</summary>
    public static void Boot()
    {
        Fresh();
        Start();
    }

    /// <summary>Opens the game on a saved game holding these values, energy counted from now.</summary>
    public static void Saved(params (string key, int value)[] ints)
    {
        Saved(0, ints);
    }

    /// <summary>As Saved, with the one-day heart pack's unlimited hearts lasting until these ticks (0: none).</summary>
    public static void Saved(long heartsEnd, params (string key, int value)[] ints)
    {
        Fresh();
        foreach (var item in ints)
        {
            PlayerPrefs.SetInt(item.key, item.value);
        }
        PlayerPrefs.SetString("ReplyEnergyTime", DateTime.Now.Ticks.ToString());
        PlayerPrefs.SetString("ExpirationTime4Heart", heartsEnd.ToString());
        Start();
    }

    /// <summary>Opens the game on what the persistent folder holds and waits for the menu.</summary>
    public static void Start()
    {
        SetupScene.Register();
        Player.Open("Setup");
        Player.Wait(5);
    }

    /// <summary>Quits as a phone does and opens the game again on the same data.</summary>
    public static void Restart()
    {
        Player.Quit();
        Player.Reset();
        Start();
    }

    public static string Text(string path)
    {
        GameObject go = Player.Find(path);
        Assert.True(go != null, "nothing active at " + path);
        return go.GetComponent<Text>().text;
    }

    public static bool Shown(string path)
    {
        return Player.Find(path) != null;
    }

    public static void Click(string path)
    {
        Player.Click(path);
        Player.Frame();
    }

    public static void NoErrors()
    {
        Assert.Empty(Player.Errors);
    }

    public static string Sprite(string path)
    {
        return Player.Find(path).GetComponent<Image>().sprite.name;
    }

    /// <summary>Whether a sound effect is playing: the pool's sources are active only while they play.</summary>
    public static bool SoundPlaying()
    {
        return UnityEngine.Object.FindObjectOfType<AudioSourcePoolAble>() != null;
    }

    /// <summary>What the action prints and logs; the console is restored after it.</summary>
    public static string Logged(Action action)
    {
        TextWriter output = Console.Out;
        TextWriter error = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetOut(TextWriter.Synchronized(log));
        Console.SetError(TextWriter.Synchronized(log));
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(output);
            Console.SetError(error);
        }
        return log.ToString();
    }

    /// <summary>Opens stage 0 from its row in the menu and starts the run.</summary>
    public static void PlayStage0()
    {
        Click(Play0);
        Player.Wait(3);
        Click(Stage + "StartByWaitPlayerInputPanel");
    }

    /// <summary>Runs into the first wall without a tap, skips the revive offer and waits for the game over.</summary>
    public static void ToGameOver()
    {
        Player.Wait(8);
        Click(Stage + "RevivePanel/SkipButton");
        Player.Wait(1);
    }

    public static Vector2 At
    {
        get { return Facade.Instance.stageController.position; }
    }

    /// <summary>Taps once the player has climbed to y.</summary>
    public static void TapAt(float y)
    {
        while (At.y < y)
        {
            Player.Frame();
        }
        Player.Down(Stage + "StageControllerInputListener");
        Player.Frame();
        Player.Up(Stage + "StageControllerInputListener");
    }

    /// <summary>Taps so that the sprint breaks beat point i at d from its centre (its half height is 1).</summary>
    public static void Hit(int i, float d = 0)
    {
        TapAt(StageFixture.Points[i] + d - 0.23f);
        Player.Wait(0.1f);
    }

    /// <summary>Breaks every beat point and waits for the game over.</summary>
    public static void Finish()
    {
        for (int i = 0; i != StageFixture.Points.Length; i++)
        {
            Hit(i);
        }
        Player.Wait(14);
    }
}
