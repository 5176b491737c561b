/*
 * Raises shownEvent with each FloatText handed to Show; when nothing is subscribed, the text is
 * simply dropped.
 */
using UnityEngine.Events;

public static class FloatTextManager
{
    public static event UnityAction<FloatText> shownEvent;

    public static void Show(FloatText floatText)
    {
        if (FloatTextManager.shownEvent == null)
            return;
        FloatTextManager.shownEvent(floatText);
    }
}
