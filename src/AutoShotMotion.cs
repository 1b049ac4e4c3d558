/*
 * Applies one computed shot to the cue ball on the next physics step, then switches straight to
 * AfterMotion to wait for the balls to stop.
 */
using UnityEngine;

public class AutoShotMotion : MotionAbstract
{
    GameObject whiteBall;
    const float MIN_DISTANCE = 200.0f;
    const float SHOT_SPEED = 100.0f;
    const float MOVE_SPEED = 30.0f;
    float power;
    Quaternion angle;

    public AutoShotMotion(PlayController play, float direction, float shotPower)
    {
        whiteBall = play.whiteBall;
        // shotPower is capped at 100 and then multiplied by 100, so the force reaches at most
        // 10000; for example, 40 gives 4000. direction is a yaw in degrees around the up axis,
        // where 0 means world forward.
        if (shotPower > SHOT_SPEED)
        {
            shotPower = SHOT_SPEED;
        }
        power = shotPower * SHOT_SPEED;
        angle = Quaternion.AngleAxis(direction, Vector3.up);
    }

    public override void FixedUpdate(PlayController play)
    {
        Vector3 shotDir = angle * Vector3.forward;
        whiteBall.GetComponent<Rigidbody>().AddForce(shotDir * power);
        play.motion = new AfterMotion(play);
    }
}
