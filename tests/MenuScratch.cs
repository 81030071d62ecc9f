using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;
public class MenuScratch
{
    readonly ITestOutputHelper output;
    public MenuScratch(ITestOutputHelper output) { this.output = output; }
    void Dump(string tag) { output.WriteLine("=== " + tag); foreach (var l in Player.Screen().Split('\n')) if (!l.Contains("pfb_StageGroup(Clone)[0]") ) output.WriteLine(l); }
    const string Root = "pfb_StagePanelRoot(Clone)/";
    void Tap(float y)
    {
        while (Facade.Instance.stageController.position.y < y) Player.Frame();
        Player.Down(Root + "StageControllerInputListener");
        Player.Up(Root + "StageControllerInputListener");
    }
    [Fact]
    public void Crown()
    {
        Fixture.Boot();
        StageFixture.BreakLine(0);
        Fixture.Click(Fixture.Home + "pfb_StageButton(Clone)[0]/UnLockPanel/PlayButton");
        Player.Wait(3);
        Fixture.Click(Root + "StartByWaitPlayerInputPanel");
        foreach (float p in StageFixture.Points) { Tap(p - 0.28f); Player.Wait(0.2f); }
        Player.Wait(10);
        Dump("gameover");
        foreach (var e in Player.Errors) output.WriteLine(e.ToString());
    }
}
