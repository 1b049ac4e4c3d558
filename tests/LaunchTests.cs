/*
 * Tests the Launch scene: the config it builds, the date warning that keeps the mode selection
 * hidden, the Tab order of the sign-in panel, entry into stage and competition modes, and the
 * bottom panel buttons. Each test starts with Play.Launch. Because the warning keeps SelectPanel
 * hidden, the tests call the LaunchController handlers directly instead of clicking through the
 * panel.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Play;

public class LaunchTests
{
    [Fact]
    public void StartBuildsTheConfigAndTodayShowsAWarningThatStays()
    {
        Launch();
        Config c = GameManager.manager.config;
        Assert.Equal("CT00000021", c.contestId);
        Assert.Equal(new DateTime(2023, 9, 12), c.endDate);
        Assert.True(Shown("MessageBox"));
        Assert.Contains("유효하지 않습니다", Text("MessageBox"));
        Assert.False(Shown("SelectPanel"));

        // Dismissing the message and pressing return must neither hide the warning nor reveal the
        // selection panel.
        Click("MessageBox");
        Script<LaunchController>().ClickReturnButton();
        Assert.True(Shown("MessageBox"));
        Assert.False(Shown("SelectPanel"));
    }

    [Fact]
    public void ModeButtonOpensSignInAndTabMovesFocus()
    {
        Launch().ClickModeButton(true);
        Assert.True(Shown("AuthPanel"));
        Assert.True(Shown("ReturnButton"));
        Assert.False(Shown("SelectPanel"));

        // Focus moves from IdInput to KeyInput to EnterButton, then wraps back to IdInput.
        foreach (string expected in new[] { "IdInput", "KeyInput", "EnterButton", "IdInput" })
        {
            Host.Run("key Tab");
            Host.Frame();
            Assert.Equal(expected, EventSystem.current.currentSelectedGameObject.name);
        }
    }

    [Fact]
    public void EnteringStageModeAppliesTheResolutionAndOpensMain()
    {
        LaunchController launch = Launch();
        // Dropdown option 2 is expected to give a 1024-wide window that is not full screen once
        // stage mode is entered.
        Host.Run("select ResolutionDropdown 2");
        launch.ClickModeButton(true);
        launch.EnterMode();
        Frames(1);
        Assert.Equal("Main", Host.scene);
        Assert.Equal(Gamemode.stage, GameManager.manager.currentGamemode);
        Assert.True(GameManager.manager.current.isStage);
        Assert.Equal(1024, Screen.width);
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void EnteringCompetitionOpensPlayAtStageZero()
    {
        LaunchController launch = Launch();
        launch.ClickModeButton(false);
        // The stage is set to 4 first, so the test shows that entering competition resets it to 0.
        GameManager.manager.current.stage = 4;
        launch.EnterMode();
        Frames(1);
        Assert.Equal("Play", Host.scene);
        Assert.Equal(Gamemode.competition, GameManager.manager.currentGamemode);
        Assert.False(GameManager.manager.current.isStage);
        Assert.Equal(0, GameManager.manager.current.stage);
    }

    [Fact]
    public void BottomPanelButtons()
    {
        Launch();
        Click("SpeakerButton1");
        Assert.True(GameManager.manager.setting.isMute);
        Assert.True(Shown("SpeakerButton2"));
        Assert.False(Shown("SpeakerButton1"));
        Click("SpeakerButton2");
        Assert.False(GameManager.manager.setting.isMute);

        bool quit = false;
        Action onQuit = () => quit = true;
        // Application.quitting is static, so the handler is removed after the click so that it
        // cannot affect later tests.
        Application.quitting += onQuit;
        Click("ExitButton");
        Application.quitting -= onQuit;
        Assert.True(quit);

        Click("TutorialButton");
        Assert.Equal("Tutorial", Host.scene);
        Assert.Equal(1280, Screen.width);
        Assert.Equal(Gamemode.tutorial, GameManager.manager.currentGamemode);
    }
}
