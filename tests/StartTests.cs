/*
 * Boots the game and checks the menu and the Setup start. The first test compares the stage rows
 * with StageConfig.txt, skipping its first 2 lines and taking each row's third tab-separated
 * column as the label, and checks the item counts and music title of a fresh save. The second test
 * opens Setup and checks that the menu is still not active after 3.4 seconds, but is active by
 * 3.7.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The start: the Setup scene opens the menu once it has loaded and its time has passed.</summary>
public class StartTests
{
    [Fact]
    public void BootShowsEveryStageRowAndTheItemBar()
    {
        Fixture.Boot();

        string screen = Player.Screen();
        string[] stages = File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "StageConfig.txt")).TrimEnd('\n').Split('\n').Skip(2).ToArray();
        Assert.NotEmpty(stages);
        foreach (string stage in stages)
        {
            Assert.Contains("/Label \"" + stage.Split('\t')[2] + "\"", screen);
        }
        Assert.Equal("15", Fixture.Text(Fixture.Items + "Energy/Count"));
        Assert.Equal("0", Fixture.Text(Fixture.Items + "Diamond/Count"));
        Assert.Equal("0", Fixture.Text(Fixture.Items + "Crown/Count"));
        Assert.Equal("Beautiful Day", Fixture.Text(Fixture.Home + "AllChanggedUI/LastMusicText"));
        Assert.Contains("music: Beautiful Day", screen);
        Fixture.NoErrors();
    }

    [Fact]
    public void TheMenuWaitsForTheSceneLoadAndItsTime()
    {
        Fixture.Fresh();
        SetupScene.Register();
        Player.Open("Setup");

        // At 3.4 seconds the load panel is still showing in Setup, and 0.3 seconds later the menu
        // has replaced it.
        Player.Wait(3.4f);
        Assert.Equal("Setup", SceneManager.GetActiveScene().name);
        Assert.True(Fixture.Shown("pfb_LoadPanel(Clone)"));

        Player.Wait(0.3f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.False(Fixture.Shown("pfb_LoadPanel(Clone)"));
        Assert.True(Fixture.Shown(Fixture.Home + "AllChanggedUI/Play"));
    }
}
