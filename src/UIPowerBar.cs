/*
 * Shows its content while PowerController reports powering, and hides it when powering completes,
 * passing the final power on through hidEvent.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Shown while powering.
/// </summary>
public class UIPowerBar : UIBase
{
    public static event UnityAction<float> hidEvent;

    void Awake()
    {
        PowerController.poweringStartedEvent += OnPoweringStarted;
        PowerController.poweringCompletedEvent += OnPoweringCompleted;
    }

    void Start()
    {
        // Starts hidden; the subscriptions made in Awake keep working because only the content is
        // deactivated.
        Hide();
    }

    void OnDestroy()
    {
        PowerController.poweringStartedEvent -= OnPoweringStarted;
        PowerController.poweringCompletedEvent -= OnPoweringCompleted;
    }

    void OnPoweringStarted(float power)
    {
        Show();
    }

    void OnPoweringCompleted(float power)
    {
        Hide();
        if (hidEvent != null)
        {
            hidEvent(power);
        }
    }
}
