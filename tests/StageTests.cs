using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Xunit.Abstractions;

public class StageTests
{
    readonly ITestOutputHelper output;
    public StageTests(ITestOutputHelper output) { this.output = output; }
    const string Root = "pfb_StagePanelRoot(Clone)/";
    const string Listener = Root + "StageControllerInputListener";

    void Play(Action register)
    {
        Fixture.Boot();
        register();
        Fixture.Click(Fixture.Home + "pfb_StageButton(Clone)[0]/UnLockPanel/PlayButton");
        Player.Wait(3);
        Fixture.Click(Root + "StartByWaitPlayerInputPanel");
    }
    static float Y { get { return Facade.Instance.stageController.position.y; } }
    static void TapAt(float y) { while (Y < y) Player.Frame(); Player.Down(Listener); Player.Up(Listener); }
    static void Hit(int i, float d = 0) { TapAt(StageFixture.Points[i] + d - 0.23f); Player.Wait(0.1f); }
    void Log(string s) { var sc = Facade.Instance.stageController; var sm = StageManager.Instance; output.WriteLine(s + " t=" + Time.time + " pos " + (sc == null ? "-" : sc.position.ToString()) + " score " + sm.score + " combo " + sm.combo + " crown " + sm.crown + " dia " + sm.diamond + " enabled " + sm.enabled); }
    void Screen(string s) { output.WriteLine("== " + s); output.WriteLine(Player.Screen()); }

    [Fact]
    public void ProbeRevive()
    {
        Play(() => StageFixture.BreakLine(0));
        Hit(0); Hit(1); Hit(2); Log("after P2");
        TapAt(12.6f); Player.Frame(); Log("died");
        Screen("died");
        Player.Wait(1.2f);
        Screen("after boom");
        Fixture.Click(Root + "RevivePanel/ContinueButton");
        Log("clicked");
        Player.Wait(1.5f);
        Screen("after continue");
        Log("revived");
        Fixture.Click(Root + "ContinueWherePlayerInputPanel");
        Player.Wait(1);
        Log("moving");
        Hit(2); Log("P2 again"); Hit(3); Log("P3");
        TapAt(16.6f); Player.Wait(1.2f);
        Screen("died 2");
        Player.Wait(4);
        Screen("after 4s");
        Fixture.Click(Root + "RevivePanel/SkipButton");
        Player.Wait(3);
        Screen("skip");
        foreach (var e in Player.Errors) output.WriteLine(e.ToString());
    }
}
