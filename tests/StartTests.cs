using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The start: the Setup scene opens the menu.</summary>
public class StartTests
{
    [Fact]
    public void BootShowsEveryStageRowAndTheItemBar()
    {
        Fixture.Boot();

        string screen = Player.Screen();
        string[] stages = File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "StageConfig.txt")).Split('\n').Skip(2).ToArray();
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
}
