using UnityEngine;

/// <summary>
/// A tutorial step over the object at targetPath. It is enabled, and so updated, only while it
/// runs.
/// </summary>
public class TutorialHighlight : MonoBehaviour
{
    public string targetPath;
    public Transform targetTF;
    public TutorialPanel tutorialPanel;

    void Awake()
    {
        // Waits disabled until its tutorial runs it.
        enabled = false;
    }

    public virtual bool Init()
    {
        targetTF = TransformUtils.GetTransformByPath(targetPath, '/');
        if (targetTF == null)
        {
            Debug.LogError(string.Format("{0}:{1}:Init - Target object is missing, targetPath={2}", name, GetType(), targetPath));
            return false;
        }
        return true;
    }

    public virtual void SetTutorialPanel()
    {
        tutorialPanel.Show(targetTF);
    }

    void Update()
    {
        DoUpdate();
    }

    protected virtual void DoUpdate()
    {
    }

    protected void DoComplete()
    {
        TutorialManager.CallMethod(gameObject, TutorialCall.Method.Complete);
    }

    public virtual void Reset()
    {
        tutorialPanel.Hide();
    }
}
