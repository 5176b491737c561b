/*
 * Lists the achievement kinds. ToggleUI raises uiToggledEvent for its listeners and does nothing
 * when none are subscribed.
 */
using UnityEngine;
using UnityEngine.Events;

public enum Achievement
{
    FirstShot, FirstKill, FirstWin, TenKills
}

public static class AchievementManager
{
    public static event UnityAction uiToggledEvent;

    public static void ToggleUI()
    {
        if (uiToggledEvent != null)
        {
            uiToggledEvent();
        }
    }
}
