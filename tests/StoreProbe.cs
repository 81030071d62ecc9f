using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Xunit.Abstractions;

public class StoreProbe
{
    readonly ITestOutputHelper output;
    public StoreProbe(ITestOutputHelper output) { this.output = output; }
    const string B = "pfb_BuyPlayerItemPanel(Clone)/Panel/";
    const string S = "pfb_StagePanelRoot(Clone)/";

    [Fact]
    public void Probe()
    {
        Fixture.Boot();
        StageFixture.BreakLine(0);
        int shown = 0;
        var prev = Polymer.UPSDK.UPInterstitialDidShowCallback;
        Polymer.UPSDK.UPInterstitialDidShowCallback = (a, b) => { shown++; prev(a, b); };
        var sw = System.Diagnostics.Stopwatch.StartNew();
        Fixture.Click(Fixture.Home + "pfb_StageButton(Clone)[0]/UnLockPanel/PlayButton");
        Player.Wait(2);
        for (int i = 0; i < 10; i++)
        {
            Fixture.Click(S + "StartByWaitPlayerInputPanel");
            Player.Wait(8f);
            Fixture.Click(S + "RevivePanel/SkipButton");
            Player.Wait(1f);
            output.WriteLine(i + " shown " + shown + " " + sw.ElapsedMilliseconds + " " + Fixture.Shown(S + "GameOverPanel/Body/RestartButton"));
            Fixture.Click(S + "GameOverPanel/Body/RestartButton");
            Player.Wait(1f);
        }
        output.WriteLine(Player.Screen());
        foreach (var e in Player.Errors) output.WriteLine(e.ToString());
    }
}
