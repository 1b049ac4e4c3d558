/*
 * Runs the Play scene. Start reads the mode and stage from GameManager, puts every target ball on
 * the board and makes the popup and the two players; competition first asks who shoots first, every
 * other mode starts at once. Each frame hands on to the current motion: ReadyMotion asks the
 * player's program for a shot, AutoShotMotion applies it and AfterMotion waits for rest, then calls
 * TurnToPlayer, which applies the rules. The players' programs connect to PORT on this machine, the
 * first as Player 1 and the second as Player 2; the listener and connections are static, so they
 * stay open across stages and new games.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

public class PlayController : MonoBehaviour
{
    public const int PORT = 7777;
    /* Indexed by ball number 1 to 4; PocketController sets a pocketed ball's entries to 0 */
    public static int[] ballsActive = new int[5];
    public static int[] ballsOnBoard = new int[5];
    public static bool pocketed;
    public static bool fouled;
    public static int currentPlayer;
    /// <summary>The first player owns balls 1 and 3, the other player 2 and 4.</summary>
    public static int firstPlayer;
    static TcpListener listener;
    static TcpClient[] programs = new TcpClient[2];
    static string[] received = { "", "" };

    public GameObject whiteBall;
    public GameObject targetBalls;
    /* Popup parts, handed to PopupController */
    public GameObject popupBody;
    public GameObject popupMessage;
    public GameObject buttonAskQuit;
    public GameObject buttonYes;
    public GameObject buttonNo;
    public GameObject buttonPlayer1;
    public GameObject buttonPlayer2;
    public GameObject buttonClear;
    public GameObject buttonNew;
    public GameObject stageStars;
    public GameObject stageStar1;
    public GameObject stageStar2;
    public GameObject stageStar3;
    public GameObject lastScore;
    public GameObject popupSend;
    public GameObject buttonSend;
    public GameObject resultController;
    public bool playing;
    public MotionAbstract motion;
    public Player[] players = { new Player("Player 1"), new Player("Player 2") };
    PopupController popup;
    SceneController sceneCtrl;
    Gamemode mode;
    int stage;
    bool[] credited = new bool[5];

    private void Start()
    {
        GameManager mgr = GameManager.manager;
        mode = mgr.currentGamemode;
        stage = mgr.current.stage;
        for (int i = 1; i < 5; i++)
        {
            ballsActive[i] = 1;
            ballsOnBoard[i] = 1;
        }
        pocketed = false;
        fouled = false;
        popup = new PopupController(popupBody, popupMessage, buttonAskQuit, buttonYes, buttonNo, buttonPlayer1, buttonPlayer2, buttonClear, buttonNew, stageStars, stageStar1, stageStar2, stageStar3, lastScore, popupSend, buttonSend, resultController);
        sceneCtrl = new SceneController("Play");
        if (listener == null)
        {
            listener = new TcpListener(IPAddress.Loopback, PORT);
            listener.Start();
        }
        Debug.Log("Play: " + mode + " stage " + stage + " is Eval Mode: " + mgr.current.isEval);

        if (mode == Gamemode.competition)
        {
            popup.SelectPlayer();
        }
        else
        {
            SelectFirstPlayer(1);
        }
    }

    private void Update()
    {
        if (motion != null) motion.Update(this);
    }

    private void FixedUpdate()
    {
        if (motion != null) motion.FixedUpdate(this);
    }

    private void LateUpdate()
    {
        if (motion != null) motion.LateUpdate(this);
    }

    /// <summary>Player1 and Player2 buttons; one-player modes start with player 1.</summary>
    public void SelectFirstPlayer(int player)
    {
        firstPlayer = player;
        currentPlayer = player;
        popup.ClosePopup();
        playing = true;
        motion = new ReadyMotion(this);
    }

    /// <summary>
    /// Settles the shot that has just come to rest (AfterMotion passes 0): credits the balls
    /// pocketed since the last shot to the shooter, counts a foul, then ends the game or gives the
    /// turn on by the mode's rules.
    /// </summary>
    public void TurnToPlayer(int shot)
    {
        Player player = players[currentPlayer - 1];
        bool ownBall = false;
        for (int id = 1; id < 5; id++)
        {
            if (ballsOnBoard[id] == 0 && !credited[id])
            {
                credited[id] = true;
                player.Collect(id);
                ownBall |= (id % 2 == 1) == (currentPlayer == firstPlayer);
            }
        }
        if (fouled)
        {
            player.AddFoul();
        }
        bool firstDone = ballsOnBoard[1] == 0 && ballsOnBoard[3] == 0;
        bool secondDone = ballsOnBoard[2] == 0 && ballsOnBoard[4] == 0;

        if (mode == Gamemode.test)
        {
            playing = false;
            popup.EndTest();
        }
        else if (mode == Gamemode.competition)
        {
            if (firstDone || secondDone)
            {
                playing = false;
                popup.FinishGame(firstDone ? firstPlayer : 3 - firstPlayer, Summary(players[0]) + "\n" + Summary(players[1]));
            }
            else if (!ownBall || fouled)
            {
                currentPlayer = 3 - currentPlayer;
            }
        }
        else if (fouled || firstDone || player.GetTurns() >= 3)
        {
            playing = false;
            if (fouled || !firstDone)
            {
                popup.FailStage();
            }
            else
            {
                int stars = 4 - player.GetTurns();
                if (mode == Gamemode.stage)
                {
                    GameManager.manager.SetScore(stage, stars);
                }
                popup.ClearStage(stars);
                if (GameManager.manager.current.isEval && stage < 6)
                {
                    StartCoroutine(NextStage());
                }
            }
        }
        pocketed = false;
        fouled = false;
    }

    string Summary(Player p)
    {
        return p.GetName() + " - balls: " + p.GetBalls() + "/ fouls: " + p.GetFoul();
    }

    IEnumerator NextStage()
    {
        yield return new WaitForSeconds(3);
        sceneCtrl.ChangeToPlay(stage + 1);
    }

    public void ClickHomeButton()
    {
        popup.PressHome();
    }

    /// <summary>Leaves to where the mode was chosen.</summary>
    public void ClickYesButton()
    {
        if (mode == Gamemode.competition)
        {
            sceneCtrl.ChangeToLaunch();
        }
        else
        {
            Back();
        }
    }

    public void ClickNoButton()
    {
        popup.ClosePopup();
    }

    public void ClickNewButton()
    {
        sceneCtrl.ChangeToPlay(0);
    }

    /// <summary>After a clear, failure or test goes back; after a finished game exits.</summary>
    public void ClickClearButton()
    {
        if (mode == Gamemode.competition)
        {
            sceneCtrl.ExitGame();
        }
        else
        {
            Back();
        }
    }

    void Back()
    {
        if (mode == Gamemode.stage)
        {
            sceneCtrl.ChangeToMain();
        }
        else
        {
            sceneCtrl.ChangeToTutorial();
        }
    }

    /// <summary>ResultController sends the total once more.</summary>
    public void ClickSendButton()
    {
        resultController.SetActive(true);
    }

    /// <summary>
    /// The program playing this player (1 or 2), or null while none is connected. Closed
    /// connections free their place, and waiting ones fill the free places in the order they came.
    /// </summary>
    public static TcpClient Program(int player)
    {
        for (int i = 0; i < 2; i++)
        {
            if (programs[i] != null && programs[i].Client.Poll(0, SelectMode.SelectRead) && programs[i].Available == 0)
            {
                Debug.Log("Player program " + (i + 1) + " disconnected");
                programs[i].Close();
                programs[i] = null;
            }
            if (programs[i] == null && listener.Pending())
            {
                programs[i] = listener.AcceptTcpClient();
                received[i] = "";
                Debug.Log("Player program " + (i + 1) + " connected");
            }
        }
        return programs[player - 1];
    }

    public static void Send(int player, string line)
    {
        byte[] data = Encoding.ASCII.GetBytes(line + "\n");
        try
        {
            programs[player - 1].GetStream().Write(data, 0, data.Length);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    /// <summary>The next whole line the player's program sent, or null; never waits.</summary>
    public static string ReadLine(int player)
    {
        int i = player - 1;
        NetworkStream stream = programs[i].GetStream();
        byte[] buffer = new byte[1024];
        while (stream.DataAvailable)
        {
            received[i] += Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
        }
        int end = received[i].IndexOf('\n');
        if (end < 0)
        {
            return null;
        }
        string line = received[i].Substring(0, end).Trim();
        received[i] = received[i].Substring(end + 1);
        return line;
    }
}
