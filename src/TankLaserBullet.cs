/*
 * Explodes and deals damage on each Floor- or Player-tagged contact without despawning here, so
 * one laser can hit several times; errors are caught and logged.
 */
using UnityEngine;

public class TankLaserBullet : TankBullet
{
    protected override void OnTriggerEnter2D(Collider2D other)
	{
        if (ShouldIgnoreTrigger(other)) return;

        try
		{
			if (other.gameObject.CompareTag("Floor") || other.gameObject.CompareTag("Player"))
			{
                if (shooterTank != null && shooterTank.isInMyControl)
                {
                    InstantiateExplosion();
                }

                DoExplosionDamage();
			}
		}
		catch
		{
			Debug.LogWarning(name + " already despawned.");
		}
	}
}
