/*
 * Base for the motion states a PlayController holds. Subclasses override only the update hooks
 * they need, and the others do nothing.
 */
using UnityEngine;

public abstract class MotionAbstract
{
    public virtual void Update(PlayController play) {}
    public virtual void FixedUpdate(PlayController play) {}
    public virtual void LateUpdate(PlayController play) {}
}
