/*
 * A spinning projectile that swaps the positions of the shooter and the first other player-tagged
 * tank it hits. It then stops, plays a hat animation and despawns after one second. The teleports
 * are sent only while the shooter is locally controlled and in the gaming state.
 */
using System.Collections;
using UnityEngine;

public class SwapBullet : TankBullet
{
    [SerializeField]
    private Animation anim;

    private bool used;
    private Rigidbody2D rb;

    protected override void Awake()
    {
        base.Awake();
        rb = GetComponent<Rigidbody2D>();

        if (rb == null)
        {
            Debug.LogError("No rigidbody2d attached to teleport bullet");
            // Without a Rigidbody2D this component removes itself, because both enabling and the
            // swap drive rb.
            Destroy(this);
        }
    }

	protected override void OnEnable()
	{
		base.OnEnable();
        // This is reset on each enable, so a re-enabled bullet can swap again.
        used = false;
        anim.Play("genericSpin");
        rb.bodyType = RigidbodyType2D.Dynamic;
	}

    protected override void OnTriggerEnter2D(Collider2D other)
	{
        if (ShouldIgnoreTrigger(other)) return;

        try
		{
            Debug.LogFormat("collidedWith:{0} Swap Position hit tag:{1} isUsed:{2}", other.transform.root.name, other.tag, used);
			if (other.attachedRigidbody.CompareTag("Player") && !used)
			{
                Debug.LogFormat("ShooterTankNotNull:{0} && shooterTank.isMyTank:{1}", shooterTank != null, shooterTank.isMyTank);
				Tank tank = other.attachedRigidbody.GetComponent<Tank>();

                if(tank == shooterTank)
                {
                    return;
                }
                
                // The flag is set before the control check, so a hit ends this bullet's swapping
                // even on clients that don't send the teleports.
                used = true;
                if (shooterTank != null 
                    && shooterTank.isInMyControl 
                    && shooterTank.stateController.isGamingStateGaming) 
                {
                    if (tank != null)
                    {
                        // 换位置
                        tank.tankRPC.SyncTeleportTo(shooterTank.transform.position + Vector3.up * 10);
                        // The shooter goes to the bullet's hit point and the hit tank goes to the
                        // shooter's old spot, each raised 10 units.
                        shooterTank.tankRPC.SyncTeleportTo(_myTF.position + Vector3.up * 10);
                    }
					StartCoroutine(ShowAnimCoroutine());
				}
			}
		}
		catch
		{
			Debug.LogWarning(name + " already despawned.");
		}
	}

    IEnumerator ShowAnimCoroutine()
    {
        rb.bodyType = RigidbodyType2D.Kinematic;
        rb.velocity = Vector3.zero;
        anim.Play("MagicHatAnim");
        yield return new WaitForSeconds(1);
        DespawnSelf();
    }
}
