/*
 * Placed trap that stays inert for a set delay after enabling, then fires when a projectile whose
 * shooter tank can be resolved enters it. Only the client controlling the trap's owner spawns the
 * explosion visual and runs TriggerEffect, which subclasses override. Every client applies
 * explosion damage and despawns the trap. The trap model is shown only on the owner's client.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Collider2D))]
public class Trap : TankBullet
{
    [SerializeField]
    protected GameObject _modelGO;

    protected Collider2D _myCollider;

    IEnumerator _enableColliderEnumerator;

    [SerializeField]
    protected bool _triggerOwnTrap = true;

    [SerializeField]
    protected float _delayTriggerEnable = 2;


    protected override void Awake()
    {
        base.Awake();
        _myCollider = GetComponent<Collider2D>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        ToggleCollider(false);

        // Stopping any pending delay before starting a new one keeps a quick re-enable from
        // running two timers. With the default of 2, the collider turns on 2 seconds after the
        // latest enable.
        if(_enableColliderEnumerator != null) StopCoroutine(_enableColliderEnumerator);
        _enableColliderEnumerator = EnableColliderCoroutine();
        StartCoroutine(_enableColliderEnumerator);
    }

    public override void SetShooterTank(Tank tank)
    {
        base.SetShooterTank(tank);
        if (shooterTank != null && shooterTank.isInMyControl)
        {
            ToggleTrapVisual(true);
        }
        else
        {
            ToggleTrapVisual(false);
        }
    }

    IEnumerator EnableColliderCoroutine()
    {
        yield return new WaitForSeconds(_delayTriggerEnable);
        ToggleCollider();
        _enableColliderEnumerator = null;
    }

    #region toggle visual

    void ToggleCollider(bool isShown = true)
    {
        _myCollider.enabled = isShown;
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if(ShouldIgnoreTrigger(other)) return;

        if(other.attachedRigidbody == null)
            return;

        Tank collideTank = null;

        // The owning tank is read from a TankShot on the colliding rigidbody first, falling back
        // to BulletDamage. Contacts with neither, or with no rigidbody, leave the trap untouched.
        TankShot collideTankBullet = other.attachedRigidbody.GetComponent<TankShot>();
        if (collideTankBullet != null)
        {
            collideTank = collideTankBullet.shooterTank;
        }
        else
        {
            BulletDamage bDmg = other.attachedRigidbody.GetComponent<BulletDamage>();
            if(bDmg != null)
            {
                collideTank = bDmg.shooterTank;
            }
        }

        if(collideTank == null)
        {
            return;
        }

        // With _triggerOwnTrap off, the owner's own shots pass through without triggering.
        if(!_triggerOwnTrap && collideTank == shooterTank)
            return;

        if (shooterTank != null && shooterTank.isInMyControl)
        {
            InstantiateExplosion();
            TriggerEffect(collideTank.gameObject);
        }

        // Damage and despawn run on every client, not just the owner's, so the trap disappears
        // everywhere.
        DoExplosionDamage();
        DespawnSelf();
    }

    protected virtual void TriggerEffect(GameObject triggerGO)
    {
    }

    void ToggleTrapVisual(bool isShown = true)
    {
        if(isShown)
        {
            if (shooterTank != null && shooterTank.isInMyControl)
            {
                // Random.Range with integers excludes the upper bound, so the synced emotion index
                // is 0 to 5.
                shooterTank.tankRPC.ShowEmotionSync(Random.Range(0, 6));
            }
        }

        if (_modelGO == null)
            return;

        _modelGO.SetActive(isShown);
    }
    #endregion



}
