using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each tank its trigger touches takes the damage once.
/// </summary>
public class BulletDamage : MonoBehaviour
{
    public Tank shooterTank;
    public TankBullet bullet;
    // Seconds until the object removes itself, as an explosion's damage does; 0 keeps it.
    public float lifeTime;
    int _damage;
    List<Tank> _damagedTanks = new List<Tank>();

    void Start()
    {
        if (lifeTime > 0)
        {
            Destroy(gameObject, lifeTime);
        }
    }

    public void SetShooterTank(Tank tank)
    {
        shooterTank = tank;
    }

    public void SetDamage(int damage)
    {
        _damage = damage;
        _damagedTanks.Clear();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Tank tank = other.attachedRigidbody == null ? null : other.attachedRigidbody.GetComponent<Tank>();
        if (tank == null || _damagedTanks.Contains(tank))
        {
            return;
        }
        _damagedTanks.Add(tank);
        tank.Damage(_damage, shooterTank, bullet == null ? null : bullet.bInfo);
    }
}
