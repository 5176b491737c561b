/*
 * Launches a fist from the shooter toward a target point, copying damage from the root bullet and
 * aiming the head along the launch direction. It also sets up an optional knockback force. After
 * the first trigger contact with a tank other than the shooter, later contacts return early until
 * Init re-arms the flag.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class StretchingFist : HookChain
{
    [FormerlySerializedAs("_playerForce")]
    [SerializeField]
    private BulletForce _bulletForce;
    private bool _allowHit = true;

    public override void Init(Tank shooterTank, TankBullet rootBullet, Vector3 startPos, Vector3 endPos)
    {
        this.shooterTank = shooterTank;
        this.rootBullet = rootBullet;

        bulletDamage = rootBullet.bulletDamage;

        _myRB.gravityScale = 0f;
        Vector3 dir = (endPos - startPos).normalized;
        // This is the angle in degrees from the x axis; for example, dir (0,1) gives 90.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        Vector3 euler = _headTF.localEulerAngles;
        euler = new Vector3(euler.x, euler.y, angle);
        _headTF.localEulerAngles = euler;

        _myTF.position = startPos;
        _myTF.eulerAngles = euler;
        _headTF.position = startPos;
        _playerDamage.SetDamage(bulletDamage);
        _playerDamage.SetShooterTank(shooterTank);

        _allowHit = true;

        if (_bulletForce != null)
        {
            // Knockback always points upward and away, in the horizontal direction of travel.
            _bulletForce.forceDirection = startPos.x < endPos.x ? new Vector2(1, 1) : new Vector2(-1, 1);
            // Integer division rounds the damage down to a multiple of 50: 120 gives 100, and
            // anything under 50 gives 0.
            _bulletForce.forceAmount = bulletDamage / 50 * 50;
        }
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (ShouldIgnoreTrigger(other)) return;
        try
        {
            if (_allowHit == false) { return; }
            var otherTank = other.GetComponent<Tank>();
            if (otherTank != null
                && shooterTank != null
                && shooterTank != otherTank)
            {
                _allowHit = false;
            }
        }
        catch
        {
            Debug.LogWarningFormat("{0}:StretchingFist:OnTriggerEnter2D - already despawned", name);
        }
    }
}
