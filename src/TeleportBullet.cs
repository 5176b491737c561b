/*
 * Projectile that, on its first trigger contact other than ignored colliders or water, deals
 * explosion damage and freezes in place. If the shooter tank is locally controlled and the game is
 * in its gaming state, it moves that tank ten units above the impact point. It then plays a load
 * animation and despawns one second later. OnEnable resets the used flag, the closed animation and
 * the dynamic body so a reused bullet starts fresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TeleportBullet : TankBullet
{

    [SerializeField]
    Animation anim;

    bool used = false;

    Rigidbody2D rb;

    protected override void Awake()
    {
        base.Awake();
        rb = GetComponent<Rigidbody2D>();
        if(rb == null)
        {
            Debug.LogError("No rigidbody2d attached to teleport bullet");
            Destroy(this);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        used = false;
        anim.Play("TeleporterClosed");
        rb.bodyType = RigidbodyType2D.Dynamic;
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (ShouldIgnoreTrigger(other) || other.CompareTag("Water")) return;

        try
        {
            if (!used)
            {
                StartCoroutine(ShowAnimCoroutine());
                // Setting used after starting the coroutine still blocks later contacts during the
                // one-second wait, so the teleport runs once per activation.
                used = true;
            }
        }
        catch
        {
            Debug.LogWarning(name + " already despawned.");
        }
    }

    IEnumerator ShowAnimCoroutine()
    {
        DoExplosionDamage();

        // Kinematic with zero velocity keeps the bullet at the impact spot while the load
        // animation plays.
        rb.bodyType = RigidbodyType2D.Kinematic;
        rb.velocity = Vector3.zero;
#region TELEPORT TANK

        if (shooterTank.isInMyControl && shooterTank.stateController.isGamingStateGaming)
        {
            shooterTank.TeleportTo(_myTF.position + Vector3.up * 10f);
        }
#endregion

        anim.Play("TeleportLoad");

        yield return new WaitForSeconds(1f);

        DespawnSelf();
    }
}
