/*
 * Projectile that burrows through the floor. Entering a Floor-layer trigger plays the dig
 * animation, sets gravity to -4 so it rises, shows the underside parts and marks the bullet as
 * tunnelling. entry counts the floor colliders currently overlapped. Leaving the last one makes it
 * explode; otherwise a check after 0.05 seconds explodes it if no floor lies within radius 1.
 * OnEnable resets gravity, parts, count and animation for reuse.
 */
using UnityEngine;
using System.Collections;

public class TunnelBullet : TankBullet
{
    [SerializeField]
    Rigidbody2D rb;

    [SerializeField]
    Animation digAnim;

    [SerializeField]
    GameObject underParts;

    int entry = 0;

    int _floorLayer;

    protected override void Awake()
    {
        base.Awake();
        _floorLayer = LayerMask.NameToLayer("Floor");
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        rb.gravityScale = 1;
        underParts.SetActive(false);
        entry = 0;
        digAnim.Stop();
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if(ShouldIgnoreTrigger(other))  return;

        if(other.gameObject.layer == _floorLayer)
        {
            digAnim.Play();
            rb.gravityScale = -4;
            underParts.SetActive(true);
            bInfo.SetThroughTunnel();
            // Two adjacent floor colliders give a count of 2. Leaving one drops it to 1, which
            // runs the safety check instead of exploding.
            entry++;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if(other.gameObject.layer == _floorLayer)
        {
            entry--;
            if(entry <= 0)
            {
                DoExplode();
            }else
            {
                StartCoroutine(SafetyCheckCoroutine());
            }
        }
    }

    void DoExplode()
    {
        // The explosion visual needs both a shooter and a prefab; damage and despawn happen
        // regardless.
        if (shooterTank != null && explosionPrefab != null)
        {
            Instantiate(explosionPrefab, _myTF.position, Quaternion.identity);
        }

        DoExplosionDamage();
        DespawnSelf();
    }

    IEnumerator SafetyCheckCoroutine()
    {
        yield return new WaitForSeconds(0.05f);
        // 1 << _floorLayer is a mask holding only the floor layer.
        var overlapColl = Physics2D.OverlapCircle(_myTF.position, 1f, 1 << _floorLayer);
        if(!overlapColl)
        {
            DoExplode();
        }
    }
}
