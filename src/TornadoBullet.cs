/*
 * Bullet that, on its first non-ignored trigger contact, moves the tornado to its own x position
 * and despawns.
 */
using UnityEngine;

public class TornadoBullet : TankBullet
{

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (ShouldIgnoreTrigger(other)) return;

        try
        {
            Tornado.SpawnTo(_myTF.position);
            DespawnSelf();
        }
        catch
        {
            Debug.LogWarning(name + " already despawned.");
        }
    }
}
