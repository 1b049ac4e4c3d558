/*
 * Plays whole rounds in the Play scene by sending shots through PlayerProgram, then checks the
 * texts shown, the scores kept and the scene each end screen leads to. StageMode, Competition or
 * the tutorial buttons pick the game mode first. Most end-of-round checks run after the using
 * block has disposed the program. Frames and Until advance the scene, which lets the timed steps
 * of evaluation mode be checked.
 */
using System;
using UnityEngine;
using Xunit;
using static Play;

public class PlayTests
{
    const string BALL1 = "ball 1", BALL2 = "ball 2", BALL3 = "ball 3", BALL4 = "ball 4";
    /// <summary>
    /// Raw shot inputs: the first is expected to sink the white ball and the second to miss.
    /// </summary>
    const string WHITE_INTO_POCKET = "108.43/100", MISS = "270/20";

    [Fact]
    public void StageClearedWithStarsAndTheBestScoreKept()
    {
        GameManager mgr = StageMode(1);
        using (var program = new PlayerProgram())
        {
            // A line that is not a shot comes before a valid one, and the exact reply string is
            // still expected back.
            Assert.Equal("1/65.0,65.0/100.0,100.0/100.0,30.0/30.0,100.0/30.0,30.0", program.Shoot("not a shot\n45/80"));
            Assert.False(Shown("1"));
            Assert.StartsWith("1/", program.Shoot(BALL3));
        }
        // Clearing after two turns shows two stars and stores 2 as the best score for stage 1.
        Assert.Equal("Stage Clear!!", Text("Clear"));
        Assert.True(Shown("StageStar2"));
        Assert.False(Shown("StageStar3"));
        Assert.Equal(2, mgr.GetScore(1));
        Assert.Equal(2, Script<PlayController>().players[0].GetTurns());

        // Clearing stage 1 opens the stage 2 button back on Main.
        Click("Clear");
        Assert.Equal("Main", Host.scene);
        Assert.True(Host.Find("Stage2").GetComponent<UnityEngine.UI.Button>().interactable);
    }

    [Fact]
    public void WhiteBallInAPocketComesBackAndFailsTheStage()
    {
        GameManager mgr = StageMode(2);
        using (var program = new PlayerProgram())
        {
            program.Shoot(WHITE_INTO_POCKET);
        }
        // The pocketed white ball is put back at (65, 86, 65), and the stage fails with no score
        // kept and the last-score text hidden.
        Assert.Equal(new Vector3(65, 86, 65), Host.Find("WhiteBall").transform.position);
        Assert.StartsWith("Failed!!", Text("Clear"));
        Assert.False(Shown("LastScore"));
        Assert.Equal(0, mgr.GetScore(2));
    }

    [Fact]
    public void PracticeFailsAfterThreeShotsWithoutAClear()
    {
        Launch();
        Host.Load("Tutorial");
        Click("PracticeButton");
        Host.Run("type KeyInput practice-auth-key-placeholder");
        Click("OkButton");
        using (var program = new PlayerProgram())
        {
            program.Shoot(BALL1);
            program.Shoot(MISS);
            // After two practice shots no popup shows yet, then the third reply carries -1,-1, the
            // round fails and Clear leads back to Tutorial.
            Assert.False(Shown("PopupBody"));
            Assert.Contains("-1,-1", program.Shoot(MISS));
        }
        Assert.StartsWith("Failed!!", Text("Clear"));
        Click("Clear");
        Assert.Equal("Tutorial", Host.scene);
    }

    [Fact]
    public void EvaluationMovesOnAfterThreeSecondsAndSendsTheTotalOnFailure()
    {
        Launch().ClickModeButton(true);
        GameManager mgr = GameManager.manager;
        mgr.currentGamemode = Gamemode.stage;
        mgr.SetScore(4, 3);
        Host.Load("Main");
        Click("EvalButton");
        // Entering evaluation clears the stored stage 4 score.
        Assert.Equal(0, mgr.GetScore(4));
        using (var program = new PlayerProgram())
        {
            program.Shoot(BALL1);
            program.Shoot(BALL3);
            Assert.Contains("3초 후", Text("Clear"));
            // The move to stage 2 falls between frame 140 and frame 160 after the clear, and
            // evaluation stays on.
            Frames(140);
            Assert.Equal(1, mgr.current.stage);
            Frames(20);
            Assert.Equal(2, mgr.current.stage);
            Assert.True(mgr.current.isEval);

            program.Shoot(BALL2);
        }
        Assert.StartsWith("Failed!!", Text("Clear"));
        // On failure the total earned so far, 15 from the stage 1 clear, is shown, and the send
        // button appears once the send attempt has failed.
        Assert.Equal("15", Text("LastScore"));
        Until(() => Shown("ButtonSend"));
        Assert.Equal("전송 실패. 네트워크 상태를 확인해 주세요.", Text("PopupSend"));
        Assert.True(Shown("ButtonSend"));
    }

    [Fact]
    public void EvaluationEndsWithTheTotalAfterStageSix()
    {
        // Clearing stage 6 in evaluation shows a total of 30 and the end message, and the stage
        // still reads 6 after 200 more frames.
        GameManager mgr = StageMode(6, true);
        mgr.SetScore(1, 3);
        using (var program = new PlayerProgram())
        {
            program.Shoot(BALL3);
            program.Shoot(BALL1);
        }
        Assert.Equal("30", Text("LastScore"));
        Assert.Contains("Evaluation Mode를 종료", Text("Clear"));
        Frames(200);
        Assert.Equal(6, mgr.current.stage);
    }

    [Fact]
    public void CompetitionTurnsAlternateAndTheWinnerIsAnnounced()
    {
        Competition();
        Assert.True(Shown("Player1"));
        using (var first = new PlayerProgram())
        using (var second = new PlayerProgram())
        {
            // Player 2 shoots first, pocketing a ball keeps the turn, a miss passes it to player
            // 1, and after player 1's shot the popup names player 2 as the winner.
            Click("Player2");
            Assert.StartsWith("2/", second.Shoot(BALL1));
            Assert.Equal(2, PlayController.currentPlayer);
            second.Shoot(MISS);
            Assert.Equal(1, PlayController.currentPlayer);
            first.Shoot(BALL3);
        }
        Assert.Contains("Player 2의 승리입니다.", Text("PopupMessage"));
        Assert.Contains("Player 1 - balls: 3 / fouls: 1", Text("PopupMessage"));
        Assert.Contains("Player 2 - balls: 1 / fouls: 0", Text("PopupMessage"));

        // New resets the match to player 1, and the clear button then quits the application, which
        // the quitting handler records and which is unhooked so later tests are not affected.
        Click("New");
        Assert.True(Shown("Player1"));
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Host.Run("click Player1");
        Script<PlayController>().ClickClearButton();
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void HomePopupAsksBeforeLeaving()
    {
        StageMode(3);
        // In stage mode the home popup offers Yes and No without New, No closes it and Yes returns
        // to Main, while in competition New is offered and Yes goes to Launch.
        Click("HomeButton");
        Assert.True(Shown("Yes"));
        Assert.False(Shown("New"));
        Click("No");
        Assert.False(Shown("PopupBody"));
        Click("HomeButton");
        Click("Yes");
        Assert.Equal("Main", Host.scene);

        Competition();
        Click("HomeButton");
        Assert.True(Shown("New"));
        Click("Yes");
        Assert.Equal("Launch", Host.scene);
    }

    [Fact]
    public void TestButtonPlaysOneShotAndReportsTheTestFine()
    {
        Launch();
        Host.Load("Tutorial");
        Click("TestButton");
        // The test button sets test mode, one shot ends it with the result message, and Yes on the
        // home popup returns to Tutorial.
        Assert.Equal(Gamemode.test, GameManager.manager.currentGamemode);
        using (var program = new PlayerProgram())
        {
            program.Shoot(MISS);
        }
        Assert.Equal("테스트 정상", Text("PopupMessage"));
        Click("HomeButton");
        Assert.False(Shown("New"));
        Click("Yes");
        Assert.Equal("Tutorial", Host.scene);
    }
}
