/*
 * Base hooks for a tutorial: always valid, never complete for return players, and empty start and
 * complete callbacks.
 */
using UnityEngine;

public abstract class TutorialValidator : MonoBehaviour
{
    public virtual bool IsValidated()
    {
        return true;
    }

    public virtual bool IsCompletedForReturnPlayer()
    {
        return false;
    }

    public virtual void OnTutorialStart()
    {
    }

    public virtual void OnTutorialComplete()
    {
    }
}
