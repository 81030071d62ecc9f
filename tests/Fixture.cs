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
}
