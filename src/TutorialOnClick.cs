/*
 * Tutorial step that completes when the highlighted UI object is clicked. Init accepts only a
 * target on the "UI" layer that has a Collider. In play mode, SetTutorialPanel waits
 * addOnClickCallWaitSeconds, then attaches a TutorialCall to the target that calls Complete on the
 * chosen function. It also plays an optional clip on the target or on the object at animationPath.
 * Reset destroys the TutorialCall and Animation components this step added.
 */
using System.Collections;
using UnityEngine;

public class TutorialOnClick : TutorialHighlight
{
    /// <summary>
    /// The TutorialCall is always attached through the coroutine, so even zero defers it past the
    /// WaitForSeconds yield.
    /// </summary>
    public float addOnClickCallWaitSeconds = 0f;
    public AnimationClip animationClip;
    /// <summary>
    /// Resolved with '/' as the separator; leave empty to animate the target itself.
    /// </summary>
    public string animationPath;
    public TutorialCall.Function function = TutorialCall.Function.OnClick;
    private Animation _addedAnimation;
    private TutorialCall _addedTC;

    public override bool Init()
    {
        if (!base.Init())
            return false;
        if (targetTF.gameObject.layer != LayerMask.NameToLayer("UI"))
        {
            Debug.LogError(string.Format("{0}:{1}:Init - Target object is not an UI, targetPath={2}", name, GetType(), targetPath));
            return false;
        }
        if (targetTF.GetComponent<Collider>() == null)
        {
            Debug.LogError(string.Format("{0}:{1}:Init - Target object doesn't have a collider, targetPath={2}", name, GetType(), targetPath));
            return false;
        }
        return true;
    }

    public override void SetTutorialPanel()
    {
        base.SetTutorialPanel();
        // In edit mode only the base panel setup runs: no coroutine, no added component and no
        // animation.
        if (!Application.isPlaying)
            return;
        StartCoroutine(AddOnClickCallCoroutine());
        PlayAnimation();
    }

    private IEnumerator AddOnClickCallCoroutine()
    {
        yield return new WaitForSeconds(addOnClickCallWaitSeconds);
        AddOnClickCall();
    }

    private void AddOnClickCall()
    {
        _addedTC = targetTF.gameObject.AddComponent<TutorialCall>();
        _addedTC.callOnFunction = function;
        _addedTC.methodToCall = TutorialCall.Method.Complete;
    }

    private void PlayAnimation()
    {
        if (animationClip == null)
            return;
        Transform animTF = targetTF;
        if (!string.IsNullOrEmpty(animationPath))
            animTF = TransformUtils.GetTransformByPath(animationPath, '/');
        // A path that resolves to nothing skips the animation without an error.
        if (animTF == null)
            return;
        Animation anim = animTF.GetComponent<Animation>();
        if (anim != null)
        {
            // An Animation already on the object keeps its component, but its clip is replaced,
            // and Reset does not restore it.
            anim.clip = animationClip;
            anim.Play();
        }
        else
        {
            // Removes the component from an earlier call so repeated panel setups don't stack
            // Animation components.
            if (_addedAnimation != null)
                Destroy(_addedAnimation);
            _addedAnimation = animTF.gameObject.AddComponent<Animation>();
            _addedAnimation.clip = animationClip;
            _addedAnimation.playAutomatically = true;
            // Turning the object off and on again makes the newly added component start its clip
            // through playAutomatically.
            animTF.gameObject.SetActive(false);
            animTF.gameObject.SetActive(true);
        }
    }

    public override void Reset()
    {
        base.Reset();
        // Only components this step added are destroyed.
        if (_addedTC != null)
            Destroy(_addedTC);
        if (_addedAnimation != null)
            Destroy(_addedAnimation);
    }
}
