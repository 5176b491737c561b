/*
 * Trap whose effect moves the locally controlled shooter tank ten units above the tank that set it
 * off. On enable, velocity is zeroed so a reused trap rests where it is placed.
 */
using UnityEngine;

public class TeleportTrap : Trap
{
    protected override void OnEnable()
    {
        base.OnEnable();
        _myRB.velocity = Vector2.zero;
    }

    protected override void TriggerEffect(GameObject sourceGO)
    {
        if (sourceGO == null)
            return;

        Tank targetTank = sourceGO.GetComponent<Tank>();

        if (shooterTank.isInMyControl && shooterTank.stateController.isGamingStateGaming)
        {
            if (shooterTank == null)
            {
                Debug.LogErrorFormat("TankShot: {0} doesn't have shooterTank", shooterTank.name);
                return;
            }

            shooterTank.TeleportTo(targetTank.GetPosition() + Vector2.up * 10f);
        }
    }
}
