using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The engine rules the game rests on, each through the game's own classes that use it.
/// </summary>
public class EngineTests
{
    [Fact]
    public void PlayerDataKeepsItsValuesAcrossARestart()
    {
        Fixture.Fresh();
        PlayerData data = new GameObject("PlayerData").AddComponent<PlayerData>();
        data.Diamond = 7;
        data.SetStageUnlocked("3", 1);
        Player.Reset();

        PlayerData again = new GameObject("PlayerData").AddComponent<PlayerData>();

        Assert.Equal(7, again.Diamond);
        Assert.Equal(1, again.GetStageUnlocked("3"));
        Assert.Equal(15, again.Energy);
    }

    [Fact]
    public void APrefabsReferencesPointIntoEachOfItsClones()
    {
        Fixture.Fresh();
        PlayerItemPanel prefab = Resources.Load<PlayerItemPanel>("pfb_PlayerItemPanel");

        PlayerItemPanel first = UnityEngine.Object.Instantiate(prefab);
        PlayerItemPanel second = UnityEngine.Object.Instantiate(prefab);

        Assert.Same(prefab, Resources.Load<PlayerItemPanel>("pfb_PlayerItemPanel"));
        Assert.Equal("pfb_PlayerItemPanel(Clone)", first.name);
        Assert.Same(first.transform.Find("Root/List/Diamond/Icon"), first.diamondImageTransf);
        Assert.Same(second.transform.Find("Root/List/Diamond/Icon"), second.diamondImageTransf);
        Assert.Same(prefab.transform.Find("Root/List/Diamond/Icon"), prefab.diamondImageTransf);
    }

    [Fact]
    public void MonoTimerCatchesUpIntervalsAlreadyPassed()
    {
        Fixture.Fresh();
        MonoTimer timer = new GameObject("Timer").AddComponent<MonoTimer>();
        List<DateTime> finished = new List<DateTime>();
        TimeSpan left = TimeSpan.Zero;
        timer.onFinish += finished.Add;
        timer.onUpdate += x => left = x;
        DateTime start = DateTime.Now.AddSeconds(-25);

        timer.Play(start, TimeSpan.FromSeconds(10));
        Player.Frame();

        Assert.Equal(new[] { start.AddSeconds(10), start.AddSeconds(20) }, finished);
        Assert.InRange(left.TotalSeconds, 4, 5);
        timer.Stop();
        Player.Frame();
        Assert.Equal(2, finished.Count);
    }

    [Fact]
    public void TheMenuWaitsForTheSceneLoadAndItsTime()
    {
        Fixture.Fresh();
        SetupScene.Register();
        Player.Open("Setup");

        Player.Wait(3.4f);
        Assert.Equal("Setup", SceneManager.GetActiveScene().name);
        Assert.True(Fixture.Shown("pfb_LoadPanel(Clone)"));

        Player.Wait(0.3f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.False(Fixture.Shown("pfb_LoadPanel(Clone)"));
        Assert.True(Fixture.Shown(Fixture.Home + "AllChanggedUI/Play"));
    }

    [Fact]
    public void TheUnlockPanelsSoundWaitsItsSeconds()
    {
        Fixture.Boot();
        Func<int> sounds = () => GameObject.Find("PoolManager").GetComponentsInChildren<AudioSourcePoolAble>().Length;
        UnlockStageParam stage = new UnlockStageParam();
        stage.id = 1;
        stage.stageName = "Happy Corporate";

        Facade.Instance.UnlockStageAndShowUnlockPanel(new[] { stage });
        Player.Wait(0.65f);
        Assert.Equal(1, sounds());
        Player.Wait(0.1f);
        Assert.Equal(2, sounds());
    }

    [Fact]
    public void AClickedTabTurnsItsGroupsOtherTabsOff()
    {
        Fixture.Boot();

        Fixture.Click(Fixture.Tabs + "SettingsTab");

        Assert.True(Player.Find(Fixture.Tabs + "SettingsTab").GetComponent<Toggle>().isOn);
        Assert.False(Player.Find(Fixture.Tabs + "HomeTab").GetComponent<Toggle>().isOn);
        Assert.True(Fixture.Shown("pfb_SettingPanel(Clone)"));
        Assert.False(Fixture.Shown("pfb_HomePanel(Clone)"));
        Fixture.NoErrors();
    }

    [Fact]
    public void ADestroyedSingletonIsNullAndMadeAgain()
    {
        Fixture.Boot();
        SimpleLocalization first = SimpleLocalization.Instance;

        UnityEngine.Object.Destroy(first.gameObject);
        Assert.True(first != null);
        Player.Frame();

        Assert.True(first == null);
        Assert.False(first);
        Assert.NotSame(first, SimpleLocalization.Instance);
    }
}
