/*
 * Forwards a chosen tutorial action (Start, Skip or Complete) for this game object to
 * TutorialManager.CallMethod when one selected trigger fires. Each Unity or NGUI message handler
 * passes its own Function value to TryToCallMethod, which acts only when that value equals
 * callOnFunction. Start records the starting time and frame that the two timer triggers, checked
 * from Update, count from.
 */
using UnityEngine;

public class TutorialCall : MonoBehaviour
{
    public enum Method
    {
        Start, Skip, Complete
    }

    /// <summary>
    /// Every member except the two timer entries names the message handler below that reports it,
    /// so the Inspector choice decides which single handler can trigger the call.
    /// </summary>
    public enum Function
    {
        CallAfterSeconds, CallAfterFrames,

        Start, Update, FixedUpdate, LateUpdate, OnDestroy,
        OnEnable, OnDisable, OnControllerColliderHit, OnParticleCollision, OnJointBreak,
        OnBecameInvisible, OnBecameVisible, OnTriggerEnter, OnTriggerExit, OnTriggerStay,
        OnCollisionEnter, OnCollisionExit, OnCollisionStay, OnTriggerEnter2D, OnTriggerExit2D,
        OnTriggerStay2D, OnCollisionEnter2D, OnCollisionExit2D, OnCollisionStay2D, OnClick,
        OnPress, OnRelease,
    }

    public int                  afterFrames;
    public float                afterSeconds;
    /// <summary>
    /// Only the handler or timer whose Function equals this value ever reaches TutorialManager;
    /// every other handler call does nothing.
    /// </summary>
    public Function             callOnFunction = Function.Start;
    public Method               methodToCall;
    private int                 _startFrame;
    private float               _startTime;


    private void TryToCallMethod (Function invokingMethod)
    {
        if (invokingMethod == callOnFunction)
        {
            TutorialManager.CallMethod(gameObject, methodToCall);

            // Clearing the delays and pushing the start time to infinity stops both timer checks
            // from passing again, since Infinity plus any delay is never at or below Time.time and
            // afterFrames of zero fails the frame guard; message-based triggers are not disabled
            // this way.
            afterFrames = 0;
            afterSeconds = 0;
            _startTime = Mathf.Infinity;
            _startFrame = int.MinValue;
        }
    }

    #region Unity Events
    // Unity Engine
    public void Start ()            { _startTime = Time.time; _startFrame = Time.frameCount; TryToCallMethod(Function.Start); }
    /// <summary>
    /// Both timer checks run every frame, but only the one matching callOnFunction can actually
    /// call the manager.
    /// </summary>
    public void Update ()           { TryToCallMethod(Function.Update); CallAfterSeconds(); CallAfterFrames(); }
    private void CallAfterFrames()
    {
        // For example, with Start at frame 100 and afterFrames 3, this passes from frame 103, and
        // the zero check keeps an unset delay from firing.
        if (afterFrames > 0 && _startFrame + afterFrames <= Time.frameCount)
            TryToCallMethod(Function.CallAfterFrames);
    }

    private void CallAfterSeconds()
    {
        // This has no positive-delay guard, so with afterSeconds 0 it passes on the first Update
        // after Start.
        if (_startTime + afterSeconds <= Time.time)
            TryToCallMethod(Function.CallAfterSeconds);
    }

    public void OnDisable ()        { TryToCallMethod(Function.OnDisable); }
    public void OnEnable ()         { TryToCallMethod(Function.OnEnable); }
    public void OnDestroy ()        { TryToCallMethod(Function.OnDestroy); }
    public void FixedUpdate ()      { TryToCallMethod(Function.FixedUpdate); }
    public void LateUpdate ()       { TryToCallMethod(Function.LateUpdate); }
    // Particle Collision
    public void OnControllerColliderHit ()  { TryToCallMethod(Function.OnControllerColliderHit); }
    public void OnParticleCollision ()      { TryToCallMethod(Function.OnParticleCollision); }
    public void OnJointBreak ()             { TryToCallMethod(Function.OnJointBreak); }

    // Rendering
    public void OnBecameInvisible ()        { TryToCallMethod(Function.OnBecameInvisible); }
    public void OnBecameVisible ()          { TryToCallMethod(Function.OnBecameVisible); }

    // 3D
    public void OnTriggerEnter () { TryToCallMethod(Function.OnTriggerEnter); }
    public void OnTriggerExit () { TryToCallMethod(Function.OnTriggerExit); }
    public void OnTriggerStay () { TryToCallMethod(Function.OnTriggerStay); }
    public void OnCollisionEnter () { TryToCallMethod(Function.OnCollisionEnter); }
    public void OnCollisionExit () { TryToCallMethod(Function.OnCollisionExit); }
    public void OnCollisionStay () { TryToCallMethod(Function.OnCollisionStay); }

    // 2D
    public void OnTriggerEnter2D()          { TryToCallMethod(Function.OnTriggerEnter2D); }
    public void OnTriggerExit2D()           { TryToCallMethod(Function.OnTriggerExit2D); }
    public void OnTriggerStay2D()           { TryToCallMethod(Function.OnTriggerStay2D); }
    public void OnCollisionEnter2D()        { TryToCallMethod(Function.OnCollisionEnter2D); }
    public void OnCollisionExit2D()         { TryToCallMethod(Function.OnCollisionExit2D); }
    public void OnCollisionStay2D()         { TryToCallMethod(Function.OnCollisionStay2D); }
    #endregion

    #region NGUI
    /// <summary>
    /// These three are called by NGUI rather than by Unity itself.
    /// </summary>
    public void OnClick ()          { TryToCallMethod(Function.OnClick); }
    public void OnPress ()          { TryToCallMethod(Function.OnPress); }
    public void OnRelease ()        { TryToCallMethod(Function.OnRelease); }

    // This functions are called automatically by NGUI

    #endregion
}
