/*
 * Tests sign-in and the sending of the evaluation total against a contest server started in this
 * process. The static constructor starts it once on port 8089. It accepts one team and token pair
 * and writes what it receives into a StringWriter that all these tests share. NOBODY names port
 * 8090, where these tests start no server, so requests there get no answer. SignIn drives the
 * Launch handlers and waits in real time until either the scene has left Launch or the auth
 * controller is hidden.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Sign-in and the evaluation total against the contest server stand-in on this machine.</summary>
public class ContestTests
{
    const string TEAM = "PT00000007", TOKEN = "team-seven-token";
    const string SERVER = "http://127.0.0.1:8089/api/contests/event/oneshot";
    const string NOBODY = "http://127.0.0.1:8090/api";
    /// <summary>
    /// All tests append to this one log, so assertions search it with Contains instead of comparing
    /// it whole.
    /// </summary>
    static readonly StringWriter received = new StringWriter();
    static ContestTests()
    {
        new ContestServer(8089, new[] { TEAM + ":" + TOKEN }, received).Start();
    }

    /// <summary>Begins behind the date check: the Launch scene, with the stage sign-in panel opened by its handler.</summary>
    static LaunchController SignIn(string url, string id, string token)
    {
        LaunchController launch = Launch();
        GameManager.manager.config.stgAuthUrl = url;
        launch.ClickModeButton(true);
        Host.Run("type IdInput " + id);
        Host.Run("type KeyInput " + token);
        launch.ClickEnterButton();
        // Success leaves the Launch scene, and failure hides AuthController while staying in
        // Launch. Waiting for either of the two covers both outcomes.
        Until(() => Host.scene != "Launch" || !Host.Find("AuthController").activeSelf);
        Frames(1);
        return launch;
    }

    [Fact]
    public void MasterPairEntersWithoutTheServer()
    {
        // The server URL is one where nothing answers, so the master pair must be accepted without
        // any request, and no team id is stored.
        SignIn(NOBODY, "PT99990099", "<MASTER_TOKEN>");
        Assert.Equal("Main", Host.scene);
        Assert.Equal("", GameManager.manager.team.teamId);
    }

    [Fact]
    public void KnownPairReachesMainAndShowsItsLoginId()
    {
        // The token is padded with spaces, and the test expects it to be stored without them.
        SignIn(SERVER, TEAM, " " + TOKEN + " ");
        Assert.Equal("Main", Host.scene);
        Assert.Equal("Login ID: " + TEAM, Text("SidePanel"));
        Assert.Equal(TOKEN, GameManager.manager.team.teamKey);
    }

    [Fact]
    public void WrongPairOrServerDownShowsTheWarningAndStays()
    {
        foreach (string url in new[] { SERVER, NOBODY })
        {
            // A wrong token on the live server and a correct token with no server must both end in
            // the same warning.
            SignIn(url, TEAM, url == SERVER ? "wrong" : TOKEN);
            Assert.Equal("Launch", Host.scene);
            Assert.StartsWith("온라인 인증에 실패했습니다.", Text("MessageBox"));
            Assert.True(Shown("AuthPanel"));
        }
    }

    [Fact]
    public void AuthenticateAsksTheServer()
    {
        Launch();
        ConfigController config = new ConfigController();
        Assert.True(config.Authenticate(SERVER, "CT00000021", "LG00000090", TEAM, TOKEN));
        Assert.False(config.Authenticate(SERVER, "CT00000021", "LG00000090", TEAM, "wrong"));
        // The master pair passes even with empty contest and league ids and no server answering.
        Assert.True(config.Authenticate(NOBODY, "", "", "PT99990099", "<MASTER_TOKEN>"));
    }

    [Fact]
    public void EvaluationTotalIsSentAndSentAgainAfterAFailure()
    {
        GameManager mgr = StageMode(6, true);
        mgr.team.SetTeamId(TEAM);
        mgr.team.SetTeamKey(TOKEN);
        mgr.SetScore(2, 3);
        using (var program = new PlayerProgram())
        {
            program.Shoot("ball 1");
            program.Shoot("ball 3");
        }
        // stgAuthUrl is not yet the local server, so the automatic send is expected to fail and
        // leave the retry button shown.
        Until(() => Shown("ButtonSend"));
        Assert.Equal("전송 실패. 네트워크 상태를 확인해 주세요.", Text("PopupSend"));

        // Pointing at the local server before clicking makes the retry reach it.
        mgr.config.stgAuthUrl = SERVER;
        Click("ButtonSend");
        Until(() => !Host.Find("ResultController").activeSelf);
        Assert.Equal("게임 기록이 서버에 전송 완료되었습니다.", Text("PopupSend"));
        Assert.Contains("accepted team " + TEAM + " point 30", received.ToString());
    }

    [Fact]
    public void ScoreRegisterAnswersAsTheServerDoes()
    {
        Launch();
        OnlineController online = new OnlineController();
        Assert.Equal("result ok", online.ScoreRegister(SERVER, "CT00000021", "LG00000090", TEAM, TOKEN, 42));
        Assert.Contains("point 42", received.ToString());
        // A rejected token and an unreachable server both give the same "connection failed"
        // answer.
        Assert.Equal("connection failed", online.ScoreRegister(SERVER, "CT00000021", "LG00000090", TEAM, "wrong", 42));
        Assert.Equal("connection failed", online.ScoreRegister(NOBODY, "CT00000021", "LG00000090", TEAM, TOKEN, 42));
    }
}
