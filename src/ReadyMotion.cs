/*
 * Waits for the current player's shot. While playing, it sends the player's program one line: the
 * player's number, then the x,z positions of the white ball and of balls 1 to 4, separated by '/',
 * with -1,-1 for a ball off the board. The program answers "direction/power"; a valid answer counts
 * the turn and hands the shot to AutoShotMotion, and a line that is not two numbers is ignored.
 */
using System.Globalization;
using System.Net.Sockets;
using UnityEngine;

public class ReadyMotion : MotionAbstract
{
    TcpClient asked;

    public ReadyMotion(PlayController play)
    {
    }

    public override void Update(PlayController play)
    {
        int player = PlayController.currentPlayer;
        TcpClient program = PlayController.Program(player);
        if (!play.playing || program == null)
        {
            return;
        }

        // A program that connects in place of one that left is asked again.
        if (program != asked)
        {
            asked = program;
            PlayController.Send(player, Positions(play));
            return;
        }

        string[] answer = (PlayController.ReadLine(player) ?? "").Split('/');
        float direction, power;
        if (answer.Length == 2
            && float.TryParse(answer[0], NumberStyles.Float, CultureInfo.InvariantCulture, out direction)
            && float.TryParse(answer[1], NumberStyles.Float, CultureInfo.InvariantCulture, out power))
        {
            Debug.Log("Player " + player + " shot: " + direction + "/" + power);
            play.players[player - 1].AddTurn();
            play.motion = new AutoShotMotion(play, direction, power);
        }
    }

    string Positions(PlayController play)
    {
        string line = PlayController.currentPlayer + "/" + XZ(play.whiteBall.transform.position);
        Transform[] balls = play.targetBalls.GetComponentsInChildren<Transform>();
        for (int id = 1; id < 5; id++)
        {
            Transform t = System.Array.Find(balls, b => b.name == id.ToString());
            line += "/" + (PlayController.ballsOnBoard[id] == 1 ? XZ(t.position) : "-1,-1");
        }
        return line;
    }

    string XZ(Vector3 p)
    {
        return p.x.ToString("0.0##", CultureInfo.InvariantCulture) + "," + p.z.ToString("0.0##", CultureInfo.InvariantCulture);
    }
}
