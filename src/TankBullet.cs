/*
 * Base projectile: it caches its transform, object and rigidbody on Awake and opens a short
 * self-hit grace window on each enable. On a trigger it spawns an explosion effect (only for a
 * locally controlled shooter), spawns a damage object and despawns. rootBullet defaults to this
 * and decides which bullet a damage object credits.
 */
using UnityEngine;

public class TankBullet : TankShot
{
	protected Transform _myTF;
	protected GameObject _myGO;
	protected Rigidbody2D _myRB;

	public int bulletDamage;
	public GameObject explosionPrefab;
	public GameObject explosionDamagePrefab;
	public TankBullet rootBullet;
    public float noSelfDmgTime;
    private bool _spawnFromNetwork;
    public BulletInfo bInfo = new BulletInfo();

	protected virtual void Awake()
	{
		_myTF = transform;
		_myGO = gameObject;

        _myRB = GetComponent<Rigidbody2D>();

		rootBullet = this;
	}

    protected virtual void OnEnable()
    {
        // The shooter's own tank is ignored for 0.3 seconds; for example, a bullet enabled at t=10
        // skips it until 10.3.
        noSelfDmgTime = Time.time + 0.3f;
    }

	protected virtual void OnTriggerEnter2D(Collider2D other)
	{
        if (ShouldIgnoreTrigger(other)) return;

        if (shooterTank != null && shooterTank.isInMyControl)
        {
            InstantiateExplosion();
        }
        DoExplosionDamage();
        DespawnSelf();
	}

    public void Init(float velocityX, float powerRatio, float angle)
    {
        rootBullet = this;
        bInfo.SetStart(_myTF.position, velocityX, powerRatio, angle);
    }

    public virtual void InstantiateExplosion()
    {
        if (explosionPrefab == null)
        {
            return;
        }

        // Online, the effect is created through Unity networking in group 5 so other peers see it;
        // offline it is a local object.
        if (MasterServerManager.isOnline == true)
        {
            Network.Instantiate(explosionPrefab, _myTF.position, Quaternion.identity, 5);
        }
        else
        {
            Instantiate(explosionPrefab, _myTF.position, Quaternion.identity);
        }
    }

    public virtual void DespawnSelf()
    {
        ObjectsGenerator.DespawnBullet(_myTF);
    }

    public virtual void DoExplosionDamage()
    {
        if (explosionDamagePrefab == null) { return; }
        // Only the root bullet records its end velocity, and only if it has a rigidbody.
        if (rootBullet == this && _myRB != null)
        {
            bInfo.SetEndVelocityX(_myRB.velocity.x);
        }
        GameObject obj = Instantiate(explosionDamagePrefab, _myTF.position, Quaternion.identity);
        // Integer Random.Range excludes the max, so the suffix runs from 1 to 999.
        obj.name = explosionDamagePrefab.name + Random.Range(1, 1000);
        BulletDamage damageObj = obj.GetComponent<BulletDamage>();
        if (damageObj != null)
        {
            damageObj.SetShooterTank(shooterTank);
            damageObj.bullet = rootBullet;
            damageObj.SetDamage(rootBullet.bulletDamage);
        }
    }

    protected bool ShouldIgnoreTrigger(Collider2D other)
    {
        // 自己造成伤害
        if (Time.time < noSelfDmgTime)
        {
            var tank = other.GetComponent<Tank>();
            if (tank != null && tank == shooterTank)
            {
                return true;
            }
        }

        // 水，海龙卷
        if (other.gameObject.layer == LayerMask.NameToLayer("Water"))
        {
            bInfo.SetThroughTornado();
            return true;
        }
        return false;
    }
}
