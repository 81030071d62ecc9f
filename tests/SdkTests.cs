using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The SDK stand-ins, through the game's own callers.</summary>
public class SdkTests
{
    static List<string> Load(DNBResourceManager resources, string clip)
    {
        List<string> log = new List<string>();
        resources.LoadNetClipResAsyn(clip, p => log.Add("progress"), () => log.Add("finish"), e => log.Add("failed: " + e));
        Player.Wait(0.5f);
        return log;
    }

    [Fact]
    public void AClipOnlyTheBucketHoldsIsDownloadedThenReadFromTheCache()
    {
        Fixture.Boot();
        DNBResourceManager resources = Facade.Instance.GetComponent<DNBResourceManager>();
        Assert.Null(resources.GetClip("Deep House"));

        List<string> log = Load(resources, "Deep House");

        Assert.Equal("finish", log[log.Count - 1]);
        Assert.Contains("progress", log);
        Assert.Equal(95f, resources.GetClip("Deep House").length);
        string cache = Path.Combine(Application.persistentDataPath, "_assets", "_clips", "Deep House");
        for (int i = 0; i < 100 && !File.Exists(cache); i++)
        {
            Thread.Sleep(20);
        }

        string emptyBucket = Path.Combine(Application.persistentDataPath, "empty bucket");
        Directory.CreateDirectory(emptyBucket);
        Environment.SetEnvironmentVariable("FIREBASE_STORAGE_BUCKET", emptyBucket);
        try
        {
            Fixture.Restart();
            resources = Facade.Instance.GetComponent<DNBResourceManager>();
            Assert.Equal(new[] { "finish" }, Load(resources, "Deep House"));
            Assert.Equal(new[] { "failed: 404 not found" }, Load(resources, "No Such Song"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("FIREBASE_STORAGE_BUCKET", null);
        }
        Assert.Equal(95f, resources.GetClip("Deep House").length);
    }

    [Fact]
    public void ARewardAdReachesItsEntrysReward()
    {
        Fixture.Boot();

        Fixture.Click(Fixture.Home + "pfb_RewardFreeDiamonds(Clone)");
        Player.Wait(3);

        Assert.Equal("20", Fixture.Text(Fixture.Items + "Diamond/Count"));
        Fixture.NoErrors();
    }
}
