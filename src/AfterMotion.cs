/*
 * After a shot, checks every physics step until the cue ball and every target ball have stopped
 * moving and spinning. When all are at rest and play is still going, it gives the turn back to the
 * player and replaces PlayController's motion with a ReadyMotion, which ends this state.
 */
using UnityEngine;

public class AfterMotion : MotionAbstract
{
    GameObject whiteBall;
    GameObject targetBalls;
    Vector3 cueOffset;
    Quaternion cueRotation;

    public AfterMotion(PlayController play)
    {
        whiteBall = play.whiteBall;
        targetBalls = play.targetBalls;
    }

    public override void FixedUpdate(PlayController play)
    {
        Rigidbody whiteRigid = whiteBall.GetComponent<Rigidbody>();

        // Returning early keeps this motion in place, so the check runs again next physics step.
        // Unity's Vector3 comparison treats nearly equal vectors as equal, so tiny leftover motion
        // also counts as stopped.
        if (whiteRigid.velocity != Vector3.zero || whiteRigid.angularVelocity != Vector3.zero)
        {
            return;
        }

        Rigidbody[] targetRigids = targetBalls.GetComponentsInChildren<Rigidbody>();

        foreach (Rigidbody targetRigid in targetRigids)
        {
            if (targetRigid.velocity != Vector3.zero || targetRigid.angularVelocity != Vector3.zero)
            {
                return;
            }
        }

        if (play.playing)
        {
            play.TurnToPlayer(0);
            play.motion = new ReadyMotion(play);
        }
    }

    public override void LateUpdate(PlayController play)
    {
    }
}
