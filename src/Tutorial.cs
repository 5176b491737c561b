using UnityEngine;

/// <summary>
/// A tutorial in the scene: its id, its steps (the TutorialHighlight children, in order) and an
/// optional TutorialValidator on the same object.
/// </summary>
public class Tutorial : MonoBehaviour
{
    public int id;
    public bool isCompleted;
    public bool isRunning;
    int _stepIndex;

    public void StartTutorial()
    {
        if (isRunning || isCompleted)
        {
            return;
        }
        TutorialValidator validator = GetComponent<TutorialValidator>();
        if (validator != null)
        {
            if (!validator.IsValidated())
            {
                return;
            }
            if (validator.IsCompletedForReturnPlayer())
            {
                isCompleted = true;
                return;
            }
            validator.OnTutorialStart();
        }
        isRunning = true;
        _stepIndex = -1;
        NextStep();
    }

    public void Skip()
    {
        if (!isRunning)
        {
            return;
        }
        GetStep(_stepIndex).Reset();
        GetStep(_stepIndex).enabled = false;
        isRunning = false;
        isCompleted = true;
    }

    public void CompleteStep()
    {
        GetStep(_stepIndex).Reset();
        GetStep(_stepIndex).enabled = false;
        NextStep();
    }

    /// <summary>
    /// Runs the next step whose Init succeeds; the tutorial completes after the last one.
    /// </summary>
    void NextStep()
    {
        while (++_stepIndex < transform.childCount)
        {
            TutorialHighlight step = GetStep(_stepIndex);
            if (step.Init())
            {
                step.enabled = true;
                step.SetTutorialPanel();
                return;
            }
        }
        isRunning = false;
        isCompleted = true;
        TutorialValidator validator = GetComponent<TutorialValidator>();
        if (validator != null)
        {
            validator.OnTutorialComplete();
        }
    }

    TutorialHighlight GetStep(int index)
    {
        return transform.GetChild(index).GetComponent<TutorialHighlight>();
    }
}
