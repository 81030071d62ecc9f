using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>Settings (sound, music, language, pop-ups, links), the missions tab and the back key.</summary>
public class SettingsTests
{
    const string Settings = "pfb_SettingPanel(Clone)/Bg/";
    const string Message = "pfb_MessagePanel(Clone)/Message";
    const string Shop = "pfb_BuyPlayerItemPanel(Clone)/Panel/";
    const string Stage = Fixture.Stage;

    static void Back()
    {
        Player.Key(KeyCode.Escape);
        Player.Frame();
    }

    static void OpenSettings()
    {
        Fixture.Click(Fixture.Tabs + "SettingsTab");
    }

    static void ChooseLanguage(string row)
    {
        Fixture.Click(Settings + "Chooses/Language");
        // Player.Click runs no frame, so the caller sees the state right after the click, such as
        // the loading message.
        Player.Click(Settings + "Language/View/" + row + "/Button");
    }

    [Fact]
    public void SoundAndMusicSwitchesAreSavedAndApplied()
    {
        Fixture.Boot();
        OpenSettings();
        Assert.Equal("icon_ON", Fixture.Sprite(Settings + "Chooses/Sound/Switch"));

        // Turning both off swaps the switch and icon sprites and drops the music line from the
        // screen; after the 3 s wait, a played sound effect finds no source active.
        Fixture.Click(Settings + "Chooses/Sound");
        Fixture.Click(Settings + "Chooses/Music");
        Assert.Equal("icon_off", Fixture.Sprite(Settings + "Chooses/Sound/Switch"));
        Assert.Equal("icon_set_se02@2x", Fixture.Sprite(Settings + "Chooses/Sound/Icon"));
        Assert.Equal("icon_off", Fixture.Sprite(Settings + "Chooses/Music/Switch"));
        Assert.DoesNotContain("music:", Player.Screen());
        Player.Wait(3);
        Facade.Instance.PlaySound("ManyDiamond");
        Player.Frame();
        Assert.False(Fixture.SoundPlaying());
        // Music on again shows it playing; it is then switched off once more so both are off when
        // saved.
        Fixture.Click(Settings + "Chooses/Music");
        Assert.Equal("icon_ON", Fixture.Sprite(Settings + "Chooses/Music/Switch"));
        Assert.Contains("music: Beautiful Day", Player.Screen());
        Fixture.Click(Settings + "Chooses/Music");

        Fixture.Restart();
        OpenSettings();
        // After the restart both stay off, and switching sound back on makes the same effect play.
        Assert.Equal("icon_off", Fixture.Sprite(Settings + "Chooses/Sound/Switch"));
        Assert.Equal("icon_set_se02@2x", Fixture.Sprite(Settings + "Chooses/Music/Icon"));
        Fixture.Click(Settings + "Chooses/Sound");
        Assert.Equal("icon_set_se", Fixture.Sprite(Settings + "Chooses/Sound/Icon"));
        Facade.Instance.PlaySound("ManyDiamond");
        Player.Frame();
        Assert.True(Fixture.SoundPlaying());
        Fixture.NoErrors();
    }

    [Fact]
    public void LanguageListLoadsChineseKeepsItAndRestoresEnglish()
    {
        Fixture.Boot();
        // A font size for Chinese on a text whose translation is a little wider than its key.
        string first = Fixture.Home + "AllChanggedUI/Play/Canvas/First";
        // Adds a size of 40 for simplified Chinese to the First text; the test expects it shown at
        // 37 once Chinese loads.
        Player.Find(first).GetComponent<LocalizationText>().overrideFontSize.Add(new LocalizationText.FontSizeMatch { language = SystemLanguage.ChineseSimplified, fontSize = 40 });
        OpenSettings();
        ChooseLanguage("ChineseSimplified");
        // Changing language shows a loading message until the file is read.
        Assert.Equal("Loading...", Fixture.Text(Message));

        // Half a second later the message and the list are gone and the panel's texts are in
        // Chinese.
        Player.Wait(0.5f);
        Assert.False(Fixture.Shown(Message));
        Assert.False(Fixture.Shown(Settings + "Language"));
        Assert.Equal("简体中文", Fixture.Text(Settings + "Chooses/Language/NowLanguage"));
        Assert.Equal("音乐", Fixture.Text(Settings + "Chooses/Music/Text"));
        // An unknown key yields "[ERROR]" in the loaded language.
        Assert.Equal("[ERROR]", SimpleLocalization.Instance.GetText("No such key"));
        Fixture.Click(Fixture.Tabs + "HomeTab");
        Assert.Equal("开始", Fixture.Text(Fixture.Home + "AllChanggedUI/Play/Text"));
        Assert.Equal(37, Player.Find(first).GetComponent<Text>().fontSize);

        Fixture.Restart();
        // The chosen language is restored on restart.
        Assert.Equal("开始", Fixture.Text(Fixture.Home + "AllChanggedUI/Play/Text"));
        OpenSettings();
        Assert.Equal("简体中文", Fixture.Text(Settings + "Chooses/Language/NowLanguage"));
        // A title in the title font (channel 2), which other languages show in bold.
        Text title = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("pfb_UnlockStagePanel").transform.Find("Title").gameObject).GetComponent<Text>();
        Assert.Equal(FontStyle.Bold, title.fontStyle);
        ChooseLanguage("English");
        Player.Wait(0.5f);
        // The copy made under Chinese was bold; after English loads it is Normal, so texts that
        // already exist are restyled.
        Assert.Equal(FontStyle.Normal, title.fontStyle);
        Assert.Equal("English", Fixture.Text(Settings + "Chooses/Language/NowLanguage"));
        Assert.False(Fixture.Shown(Message));
        Fixture.Click(Fixture.Tabs + "HomeTab");
        Assert.Equal("Play", Fixture.Text(Fixture.Home + "AllChanggedUI/Play/Text"));
        Fixture.NoErrors();
    }

    /// <summary>A language with no file falls back to English, and its "Loading..." still goes away.</summary>
    [Fact]
    public void LanguageWithoutFileFallsBackToEnglish()
    {
        Fixture.Boot();
        OpenSettings();
        // ChangeLanguage is called directly with a null second argument; the loading message still
        // shows and is cleared half a second later.
        Facade.Instance.ChangeLanguage(SystemLanguage.German, null);
        Assert.Equal("Loading...", Fixture.Text(Message));

        Player.Wait(0.5f);
        Assert.False(Fixture.Shown(Message));
        Assert.Equal(SystemLanguage.English, SimpleLocalization.Instance.Language);
        Assert.Equal("Music", Fixture.Text(Settings + "Chooses/Music/Text"));

        Fixture.Restart();
        // The English fallback holds after a restart.
        Assert.Equal("Play", Fixture.Text(Fixture.Home + "AllChanggedUI/Play/Text"));
        Fixture.NoErrors();
    }

    [Fact]
    public void InfoPopupsShowTheButtonTitleAndLinksOpen()
    {
        Fixture.Boot();
        OpenSettings();
        // Each pop-up's title matches its button's text; the pop-up hides the choices while open
        // and restores them on close.
        foreach (string popup in new[] { "HowToPlay", "About", "Terms" })
        {
            string title = Fixture.Text(Settings + "Chooses/" + popup + "/Text");
            Fixture.Click(Settings + "Chooses/" + popup);
            Assert.Equal(title, Fixture.Text(Settings + popup + "Popup/Window/Head/Title"));
            Assert.False(Fixture.Shown(Settings + "Chooses"));
            Fixture.Click(Settings + popup + "Popup/Close/Close");
            Assert.False(Fixture.Shown(Settings + popup + "Popup"));
            Assert.True(Fixture.Shown(Settings + "Chooses"));
        }

        // Logged captures the printed OpenURL lines of both link buttons.
        string printed = Fixture.Logged(() =>
        {
            Fixture.Click(Settings + "Chooses/FollowUs");
            Fixture.Click(Settings + "Chooses/RateUs");
        });
        Assert.Contains("OpenURL https://www.facebook.com/", printed);
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=", printed);
        Fixture.NoErrors();
    }

    [Fact]
    public void MissionsTabShowsSavedProgress()
    {
        Fixture.Boot();
        Fixture.Click(Fixture.Tabs + "MissionsTab");
        Assert.Equal("0", Fixture.Text("pfb_StageMenuPanelRoot(Clone)/MissionsPanel/LoginReward/Count"));
        // Raising the login-reward count to 3 updates the open tab at once, and the count survives
        // a restart.
        Facade.Instance.MissionProssageUP(MissionNameConst.LoginReward, 3);
        Assert.Equal("3", Fixture.Text("pfb_StageMenuPanelRoot(Clone)/MissionsPanel/LoginReward/Count"));
        Fixture.Click(Fixture.Tabs + "HomeTab");
        Assert.False(Fixture.Shown("pfb_StageMenuPanelRoot(Clone)/MissionsPanel"));

        Fixture.Restart();
        Fixture.Click(Fixture.Tabs + "MissionsTab");
        Assert.Equal("3", Fixture.Text("pfb_StageMenuPanelRoot(Clone)/MissionsPanel/LoginReward/Count"));
        Fixture.NoErrors();
    }

    /// <summary>Presses more than 0.5 s apart only toast; the shop, a pop-up and game over close.</summary>
    [Fact]
    public void BackKeyToastsClosesPanelsAndQuitsOnDoublePress()
    {
        Fixture.Boot();
        // A single Back on the menu only shows the quit hint.
        Back();
        Assert.Equal("Double click to quit", Fixture.Text(Message));

        // Each one-second wait puts the next press more than 0.5 s later, so it isn't taken as a
        // second press.
        Player.Wait(1);
        Fixture.Click(Fixture.Items + "Diamond");
        Assert.True(Fixture.Shown(Shop + "CloseButton"));
        Back();
        Assert.False(Fixture.Shown(Shop + "CloseButton"));

        Player.Wait(1);
        OpenSettings();
        Fixture.Click(Settings + "Chooses/About");
        // Back closes the About pop-up and returns to the choices.
        Back();
        Assert.False(Fixture.Shown(Settings + "AboutPopup"));
        Assert.True(Fixture.Shown(Settings + "Chooses"));

        Player.Wait(1);
        Fixture.Click(Fixture.Tabs + "HomeTab");
        StageFixture.BreakLine(0);
        Fixture.PlayStage0();
        Fixture.ToGameOver();
        Assert.True(Fixture.Shown(Stage + "GameOverPanel/Body/QuitButton"));
        // On game over, Back leaves the stage for the menu without quitting.
        Back();
        Player.Wait(1);
        Assert.False(Fixture.Shown(Stage + "GameOverPanel"));
        Assert.True(Fixture.Shown(Fixture.Tabs + "HomeTab"));
        Assert.False(Player.HasQuit);

        // Two presses 0.3 s apart quit.
        Back();
        Player.Wait(0.3f);
        Back();
        Assert.True(Player.HasQuit);
        Fixture.NoErrors();
    }
}
