/*
 * Drives the menu and tutorial scenes and the shared score, crypt and log services, then checks
 * what is shown and what the GameManager singleton stores. Most tests start from Launch and set
 * state on the singleton before loading a scene, since the checks expect the scene to apply that
 * state as it loads. Clicks and typed input go through Host and the statically imported Play
 * helpers, and the asserts read back shown objects, texts, button states and the singleton's
 * fields. The crypt and log checks build their controllers directly, with no scene.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MainTests
{
    /// <summary>
    /// Runs Launch and returns the GameManager singleton, so each test in this class starts from
    /// the launch flow before it changes any state.
    /// </summary>
    static GameManager Manager()
    {
        Launch();
        return GameManager.manager;
    }

    [Fact]
    public void StartAppliesTheSavedStateAndShowsTheTeam()
    {
        // All of this state is set before Main loads, because the checks below expect Main to
        // apply the mute flag and resolution and to clear the evaluation flag and stage while
        // loading.
        GameManager mgr = Manager();
        mgr.team.SetTeamId("PT00000007");
        mgr.setting.isMute = true;
        // Resolution index 3 is expected to give a screen width of 800.
        mgr.SetResolution(3);
        mgr.current.isEval = true;
        mgr.current.stage = 5;
        Host.Load("Main");
        Assert.Equal(800, Screen.width);
        Assert.False(Host.Find("MainCamera").GetComponent<AudioSource>().isPlaying);
        // With mute on, the second speaker button is the one shown, and clicking it starts the
        // camera's audio and turns the mute setting off.
        Assert.True(Shown("SpeakerButton2"));
        Assert.Equal("Login ID: PT00000007", Text("SidePanel"));
        Assert.False(mgr.current.isEval);
        Assert.Equal(0, mgr.current.stage);
        Assert.True(Host.Find("Stage1").GetComponent<Button>().interactable);

        Click("SpeakerButton2");
        Assert.True(Host.Find("MainCamera").GetComponent<AudioSource>().isPlaying);
        Assert.False(mgr.setting.isMute);
    }

    [Fact]
    public void StageButtonsOpenAfterThePreviousStageAndShowBestStars()
    {
        GameManager mgr = Manager();
        // Stages 1 and 2 get scores, so the buttons for stages 2 and 3 open while stage 4 stays
        // locked, since stage 3 has no score.
        mgr.SetScore(1, 3);
        mgr.SetScore(2, 2);
        Host.Load("Main");
        Assert.True(Host.Find("Stage2").GetComponent<Button>().interactable);
        // Stars are read in child order, so a best of 2 gives two full stars and then one empty
        // star.
        Image[] stars = Host.Find("Stage2").GetComponentsInChildren<Image>();
        Assert.Equal(new[] { "StarFull", "StarFull", "StarEmpty" }, Array.ConvertAll(stars, i => i.sprite.name));
        Assert.True(Host.Find("Stage3").GetComponent<Button>().interactable);
        Assert.False(Host.Find("Stage4").GetComponent<Button>().interactable);

        // With the stage flag off, Main hides the later stage buttons and still shows the first.
        mgr.config.isStgOn = false;
        Host.Load("Main");
        Assert.False(Shown("Stage2"));
        Assert.True(Shown("Stage1"));
    }

    [Fact]
    public void StageAndEvaluationButtonsOpenPlay()
    {
        GameManager mgr = Manager();
        Host.Load("Main");
        Click("Stage1");
        Assert.Equal("Play", Host.scene);
        // A stage button sets its stage number and leaves evaluation off, while the evaluation
        // button starts at stage 1 with evaluation on.
        Assert.Equal(1, mgr.current.stage);
        Assert.False(mgr.current.isEval);

        Host.Load("Main");
        Click("EvalButton");
        Assert.Equal(1, mgr.current.stage);
        Assert.True(mgr.current.isEval);

        Host.Load("Main");
        Click("TutorialButton");
        Assert.Equal("Tutorial", Host.scene);
    }
}

public class TutorialTests
{
    [Fact]
    public void PagesMoveForwardBackAndHome()
    {
        Launch();
        Host.Load("Tutorial");
        // The page buttons hide at the ends: Previous on the first page and Next on the last page,
        // which is Page3.
        Click("StartButton");
        Assert.True(Shown("Page1"));
        Assert.False(Shown("PreviousButton"));
        Click("NextButton");
        Click("NextButton");
        Assert.True(Shown("Page3"));
        Assert.False(Shown("NextButton"));
        Click("PreviousButton");
        Assert.True(Shown("Page2"));
        Assert.False(Shown("Page3"));
        // Home from a page returns to the first page, and Home from the first page leaves for the
        // Launch scene.
        Click("HomeButton");
        Assert.True(Shown("FirstPage"));
        Assert.False(Shown("Page2"));
        Click("HomeButton");
        Assert.Equal("Launch", Host.scene);
    }

    [Fact]
    public void PracticeKeyCheck()
    {
        Launch();
        Host.Load("Tutorial");
        Click("PracticeButton");
        Host.Run("type KeyInput wrong");
        Click("OkButton");
        Assert.Equal("인증키가 올바르지 않습니다.", Text("AlertText"));
        // Closing the key panel hides it, empties the alert and puts the input back to its prompt
        // text.
        Click("CloseButton");
        Assert.False(Shown("AuthPanel"));
        Assert.Equal("", Text("AlertText"));
        Assert.Equal("인증 키를 입력하세요.", Text("KeyInput"));

        Click("PracticeButton");
        // With the accepted key, practice opens Play in practice mode with stage -1.
        Host.Run("type KeyInput practice-auth-key-placeholder");
        Click("OkButton");
        Assert.Equal("Play", Host.scene);
        Assert.Equal(Gamemode.practice, GameManager.manager.currentGamemode);
        Assert.Equal(-1, GameManager.manager.current.stage);
    }
}

public class SharedTests
{
    [Fact]
    public void ScoresKeepTheBestAndWeighTheTotal()
    {
        Launch();
        GameManager mgr = GameManager.manager;
        // A lower score for the same stage does not replace the best, so stage 1 keeps 3, and the
        // expected total for stages 1, 2 and 4 works out to 40.
        mgr.SetScore(1, 3);
        mgr.SetScore(1, 1);
        mgr.SetScore(2, 2);
        mgr.SetScore(4, 1);
        Assert.Equal(3, mgr.GetScore(1));
        Assert.Equal(3 * 5 + 5 + 2 * 5 + 5 + 5, mgr.GetTotalScore());
        mgr.ResetScore();
        Assert.Equal(0, mgr.GetTotalScore());

        mgr.SetResolution(1);
        // Index 7 leaves the width at 1280 from index 1, while the same index passed to SetScore
        // throws.
        mgr.SetResolution(7);
        Assert.Equal(1280, mgr.resolution.width);
        Assert.Throws<IndexOutOfRangeException>(() => mgr.SetScore(7, 1));
    }

    [Fact]
    public void EncryptThenDecryptGivesTheTextBack()
    {
        CryptController crypt = new CryptController();
        string text = "contest=CT00000021;league=LG00000090;팀";
        Assert.Equal(text, crypt.Decrypt(crypt.Encrypt(text)));
        // The round trip above includes non-ASCII text, and input that is not Base64 decrypts to
        // an empty string instead of throwing.
        Assert.Equal("", crypt.Decrypt("not base64"));
    }

    [Fact]
    public void LogKeepsTheLatestEntry()
    {
        LogController log = new LogController();
        log.Write("first");
        log.Write("second");
        // Each write replaces the log file, so only the last entry is left.
        Assert.Equal("second", File.ReadAllText("./launcher.log"));
    }
}
