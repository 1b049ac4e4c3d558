using UnityEngine;

public class PlayController : MonoBehaviour
{
    public static int[] ballsActive = new int[5];
    public static int[] ballsOnBoard = new int[5];
    public static bool pocketed;
    public static bool fouled;
    public static int currentPlayer;
    public static int firstPlayer;
    public GameObject whiteBall;
    public GameObject targetBalls;
    public bool playing;
    public MotionAbstract motion;

    public void TurnToPlayer(int player)
    {
    }
}
