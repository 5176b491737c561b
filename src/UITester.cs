/*
 * Raises the static enableUIEvent on OnClick, if anything listens to it.
 */
using UnityEngine;
using UnityEngine.Events;

public class UITester : MonoBehaviour
{
    public static event UnityAction enableUIEvent;

    void OnClick()
    {
        if (enableUIEvent != null)
        {
            enableUIEvent();
        }
    }
}
