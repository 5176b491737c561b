using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The fire button: pressing starts powering, power grows while it is held, and the release fires
/// my tank's card with that power.
/// </summary>
public class PowerController : MonoBehaviour
{
    const float POWER_PER_SECOND = 0.5f;

    public static event UnityAction<float> poweringStartedEvent;
    public static event UnityAction<float> poweringCompletedEvent;

    // The aim, in degrees from the right.
    public float angle = 45f;
    float _power;
    bool _isPowering;

    void Update()
    {
        if (_isPowering)
        {
            _power = Mathf.Min(1f, _power + POWER_PER_SECOND * Time.deltaTime);
        }
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            _isPowering = true;
            _power = 0;
            if (poweringStartedEvent != null)
            {
                poweringStartedEvent(_power);
            }
            return;
        }
        if (!_isPowering)
        {
            return;
        }
        _isPowering = false;
        foreach (PlayerTank tank in FindObjectsOfType<PlayerTank>())
        {
            tank.gunController.Shoot(angle, _power);
        }
        if (poweringCompletedEvent != null)
        {
            poweringCompletedEvent(_power);
        }
    }
}
