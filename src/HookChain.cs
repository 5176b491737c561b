/*
 * Drives a hook shot in two phases. Init places the chain's root at the gun and turns it toward
 * the target. Each frame, Update moves the head outward to _range along that angle, and once it
 * arrives moves it back to the root, after which the chain despawns. _isRetracting is the only
 * phase state, and Retract may be called early to turn the head around.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The head flies out along the chain's angle for _range at _moveSpeed, then retracts to the
/// chain's root at the shooter's gun, and the chain despawns.
/// </summary>
public class HookChain : TankBullet
{
    [SerializeField]
    protected Transform _headTF;
    [SerializeField]
    protected BulletDamage _playerDamage;
    [SerializeField]
    protected SelfDespawner _selfDespawner;
    [SerializeField]
    protected float _moveSpeed = 20f;
    [SerializeField]
    protected float _range = 20f;

    protected bool _isRetracting;
    protected List<Tank> _hookedTankList = new List<Tank>();

    /// <summary>
    /// Pooled copies are re-enabled for reuse, so the phase and the hooked list must start over
    /// here.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        _isRetracting = false;
        _hookedTankList.Clear();
    }

    public virtual void Init(Tank shooterTank, TankBullet rootBullet, Vector3 startPos, Vector3 endPos)
    {
        SetShooterTank(shooterTank);
        this.rootBullet = rootBullet;
        Vector3 dir = endPos - startPos;
        _myTF.position = startPos;
        // Example: a target straight up gives Atan2(1, 0) = 90 degrees, which Update reads back to
        // rebuild the direction.
        _myTF.eulerAngles = new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
        _headTF.position = startPos;
        _playerDamage.SetShooterTank(shooterTank);
        _playerDamage.SetDamage(rootBullet.bulletDamage);
    }

    public void Retract()
    {
        _isRetracting = true;
    }

    void Update()
    {
        float angle = _myTF.eulerAngles.z * Mathf.Deg2Rad;
        Vector3 dest = _isRetracting ? _myTF.position : _myTF.position + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)) * _range;
        _headTF.position = Vector3.MoveTowards(_headTF.position, dest, _moveSpeed * Time.deltaTime);
        // MoveTowards lands exactly on dest once it is within one step, so this equality is
        // reached.
        if (_headTF.position == dest)
        {
            if (_isRetracting)
            {
                DespawnSelf();
            }
            else
            {
                Retract();
            }
        }
    }
}
