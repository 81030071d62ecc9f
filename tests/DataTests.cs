using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The shipped data, through the game's own loaders.</summary>
public class DataTests
{
    [Fact]
    public void StageConfigReadsEveryRow()
    {
        Fixture.Boot();

        StageConfig config = new StageConfig();

        Assert.Equal(Enumerable.Range(0, 6), config.stageList.Select(s => s.id));
        Assert.Equal(Stage.UnlockType.Free, config[0].unlockType);
        Assert.Equal(new[] { 2, 2, 2, 6 }, new[] { 1, 2, 3, 4 }.Select(id => config[id].unlockCrownNum));
        Assert.True(new[] { 1, 2, 3, 4 }.All(id => config[id].unlockType == Stage.UnlockType.Crown));
        Assert.Equal(Stage.UnlockType.Buy, config[5].unlockType);
        Assert.Equal(60, config[5].unlockDiamondNum);
        Assert.Equal("Deep House", config[5].clipName);
        Assert.Equal(string.Empty, config[3].Serialnumber);
        Assert.Equal(20f, config[3].StartListenTime);
        Assert.Equal("1", config[1].Serialnumber);
        Assert.Equal("spr_Stage_4", config[4].stageimage.name);
        Fixture.NoErrors();
    }

    [Fact]
    public void LocalizationLoadsEnglishThenChineseFromItsCache()
    {
        Fixture.Fresh();
        SimpleLocalization.setupLanguage = SystemLanguage.English;
        SimpleLocalization localization = SimpleLocalization.Instance;
        Player.Wait(0.1f);
        Assert.True(localization.IsLoad);
        Assert.Equal("Loading...", localization.GetText("Loading..."));

        localization.SetLanguage(SystemLanguage.ChineseSimplified);
        Assert.False(localization.IsLoad);
        Player.Wait(0.1f);

        Assert.True(localization.IsLoad);
        Assert.Equal("加载中...", localization.GetText("Loading..."));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "v" + Application.version, "Localization", "ChineseSimplified.xml")));
        Assert.Equal("[ERROR]", localization.GetText("No such key"));
        Fixture.NoErrors();
    }
}
