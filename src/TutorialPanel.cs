using UnityEngine;

/// <summary>
/// The panel shown over a step's target, with the hand hint.
/// </summary>
public class TutorialPanel : MonoBehaviour
{
    [SerializeField]
    Animation _handAnimation;

    public void Show(Transform targetTF)
    {
        gameObject.SetActive(true);
        transform.position = targetTF.position;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetHandAnimation(string clipName)
    {
        _handAnimation.Play(clipName);
    }
}
