using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Step that completes when the target UI control fires the chosen TutorialCall function. It can
/// also play a hint clip on the target or another object.
/// </summary>
public class TutorialOnClick : TutorialHighlight
{
    public float addOnClickCallWaitSeconds = 0f;
    public AnimationClip animationClip;
    public string animationPath;
    public TutorialCall.Function function = TutorialCall.Function.OnClick;
    private Animation _addedAniamtion;
    private TutorialCall _addedTC;

    public override bool Init()
    {
        if (!base.Init())
            return false;
        // Init fails and the step does not start unless the target is on the UI layer and has a
        // Collider.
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
        // In edit mode only the panel is set up, so no components are added to the scene.
        if (!Application.isPlaying)
            return;
        StartCoroutine(this.AddOnClickCallCoroutine());
        this.PlayAnimation();
    }

    private IEnumerator AddOnClickCallCoroutine()
    {
        // Until this wait ends, the target has no TutorialCall, so input on it cannot complete the
        // step yet.
        yield return (object) new WaitForSeconds(this.addOnClickCallWaitSeconds);
        this.AddOnClickCall();
    }

    private void AddOnClickCall()
    {
        this._addedTC = this.targetTF.gameObject.AddComponent<TutorialCall>();
        this._addedTC.callOnFunction = this.function;
        this._addedTC.methodToCall = TutorialCall.Method.Complete;
    }

    private void PlayAnimation()
    {
        if (this.animationClip == null)
            return;
        Transform transform = this.targetTF;
        if (!string.IsNullOrEmpty(this.animationPath))
            transform = TransformUtils.GetTransformByPath(this.animationPath, '/');
        if (transform == null)
            return;
        Animation component = transform.GetComponent<Animation>();
        if ((UnityEngine.Object) component != (UnityEngine.Object) null)
        {
            component.clip = this.animationClip;
            component.Play();
        }
        else
        {
            // Replaces an Animation added by an earlier call so repeated calls do not stack
            // components.
            if ((UnityEngine.Object) this._addedAniamtion != (UnityEngine.Object) null)
                UnityEngine.Object.Destroy((UnityEngine.Object) this._addedAniamtion);
            this._addedAniamtion = transform.gameObject.AddComponent<Animation>();
            this._addedAniamtion.clip = this.animationClip;
            this._addedAniamtion.playAutomatically = true;
            // Turning the object off and on starts the new Animation, because playAutomatically
            // plays the clip when it is enabled.
            transform.gameObject.SetActive(false);
            transform.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Removes only the components this step added. An Animation that already existed keeps the
    /// assigned clip.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        if ((UnityEngine.Object) this._addedTC != (UnityEngine.Object) null)
            UnityEngine.Object.Destroy((UnityEngine.Object) this._addedTC);
        if (!((UnityEngine.Object) this._addedAniamtion != (UnityEngine.Object) null))
            return;
        UnityEngine.Object.Destroy((UnityEngine.Object) this._addedAniamtion);
    }
}
