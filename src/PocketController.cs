/*
 * Handles a ball hitting the pocket. A target ball is hidden and cleared in PlayController's
 * shared static arrays, and it is a foul when the current player pockets one of the other side's
 * numbers. A pocketed cue ball is also a foul and is put back at defaultPosition.
 */
using UnityEngine;

public class PocketController : MonoBehaviour
{
    public Vector3 defaultPosition = new Vector3(65f, 86f, 65f);
    public GameObject whiteBall;
    public GameObject targetBalls;

    void OnCollisionEnter(Collision collision)
    {
        // GetComponentsInChildren also returns targetBalls' own Transform. Matches go by name, and
        // each matched name must parse as an int index into the ball arrays.
        Transform[] ts = targetBalls.GetComponentsInChildren<Transform>();
        foreach (var t in ts)
        {
            if (t.name == collision.gameObject.name)
            {
                collision.gameObject.SetActive(false);
                int id = int.Parse(t.name);
                PlayController.ballsActive[id] = 0;
                PlayController.ballsOnBoard[id] = 0;
                PlayController.pocketed = true;
                // The first player fouls on 2 or 4, and the other player fouls on 1 or 3.
                if (PlayController.currentPlayer == PlayController.firstPlayer)
                {
                    if (id == 2 || id == 4)
                    {
                        Debug.Log("## Foul 5");
                        PlayController.fouled = true;
                    }
                }
                else
                {
                    if (id == 1 || id == 3)
                    {
                        Debug.Log("## Foul 6");
                        PlayController.fouled = true;
                    }
                }
            }
        }

        if (whiteBall.transform.name == collision.gameObject.name)
        {
            PlayController.fouled = true;
            // Sleep stops the cue ball being simulated until it is woken, before it is moved.
            whiteBall.GetComponent<Rigidbody>().Sleep();
            whiteBall.transform.position = defaultPosition;
        }
    }
}
