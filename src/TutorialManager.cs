/*
 * Finds Tutorial components among the active scene objects to answer queries by id and to route
 * Start, Skip and Complete calls, such as the one a step's DoComplete makes. It keeps no state:
 * each query searches the scene again, and the first tutorial with a matching id wins.
 */
using UnityEngine;

public static class TutorialManager
{
    public static bool areCoreTutorialsCompleted
    {
        // Ids 1 and 2; a tutorial missing from the active scene counts as not completed.
        get { return IsTutorialCompleted(1) && IsTutorialCompleted(2); }
    }

    public static bool IsTutorialRunning(int id)
    {
        Tutorial tutorial = GetTutorial(id);
        return tutorial != null && tutorial.isRunning;
    }

    public static bool IsTutorialCompleted(int id)
    {
        Tutorial tutorial = GetTutorial(id);
        return tutorial != null && tutorial.isCompleted;
    }

    /// <summary>
    /// Start starts the tutorial the object belongs to; Skip and Complete act on the running one.
    /// </summary>
    public static void CallMethod(GameObject go, TutorialCall.Method method)
    {
        if (method == TutorialCall.Method.Start)
        {
            go.GetComponentInParent<Tutorial>().StartTutorial();
            return;
        }
        // Only the first running tutorial found is skipped or advanced; if none runs, nothing
        // happens.
        foreach (Tutorial tutorial in Object.FindObjectsOfType<Tutorial>())
        {
            if (tutorial.isRunning)
            {
                if (method == TutorialCall.Method.Skip)
                {
                    tutorial.Skip();
                }
                else
                {
                    tutorial.CompleteStep();
                }
                return;
            }
        }
    }

    static Tutorial GetTutorial(int id)
    {
        foreach (Tutorial tutorial in Object.FindObjectsOfType<Tutorial>())
        {
            if (tutorial.id == id)
            {
                return tutorial;
            }
        }
        return null;
    }
}
