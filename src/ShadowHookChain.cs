/*
 * When the hook head touches another player's tank, it stops the self-despawn timer and starts
 * retracting. If that tank is under local control, it records the tank and tweens it over the
 * network toward the shooter. Errors from an already-despawned hook are caught and logged.
 */
using UnityEngine;

public class ShadowHookChain : HookChain
{
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (ShouldIgnoreTrigger(other)) return;
        try
        {
            Rigidbody2D attachBody = other.attachedRigidbody;
            Tank attachTank = attachBody == null ? null : attachBody.GetComponent<Tank>();
            // Hits on the shooter's own tank, or on colliders whose rigidbody has no Tank, do
            // nothing.
            if (shooterTank != null && attachTank != null && shooterTank != attachTank)
            {
                _selfDespawner.Stop();
                if (!_isRetracting)
                {
                    Retract();
                }

                // pull the tank
                if (attachTank == null || attachTank.isInMyControl == false)
                {
                    return;
                }
                _hookedTankList.Add(attachTank);

                var shooterTankPosition = shooterTank.GetPosition();
                Vector2 headPos = _headTF.position;
                Vector2 dir = (headPos - shooterTankPosition).normalized;
                const float TankDistFromShooter = 4f;
                // Example: a shooter at (0,0) and the head at (10,0) give dir (1,0) and a target
                // of (4,0).
                Vector2 targetPosition = shooterTankPosition + dir * TankDistFromShooter;
                attachTank.tankRPC.SyncTweenMoveTo(targetPosition, 2f, _moveSpeed);
            }
        }
        catch
        {
            Debug.LogWarning(name + " already despawned.");
        }
    }
}
