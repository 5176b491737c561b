using UnityEngine;

/// <summary>
/// Shows and hides its content, the child objects, while its own object stays active so its
/// subscriptions and coroutines keep running.
/// </summary>
public class UIBase : MonoBehaviour
{
    public bool isShown { get; private set; }

    public virtual void Show()
    {
        SetContentActive(true);
    }

    public virtual void Hide()
    {
        SetContentActive(false);
    }

    void SetContentActive(bool isActive)
    {
        isShown = isActive;
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(isActive);
        }
    }
}
