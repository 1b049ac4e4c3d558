using UnityEngine;

public class ReadyMotion : MotionAbstract
{
    public ReadyMotion(PlayController play)
    {
    }
}
