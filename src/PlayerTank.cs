/*
 * The locally controlled tank. It reports true for isMyTank, feeds joystick input to movement
 * after the base gravity step, and registers itself with the HP view on start. It raises static
 * events when it resets, dies or scores damage on another tank.
 */
using Abstractions;
using UnityEngine;
using UnityEngine.Events;

public class PlayerTank : Tank
{
    public static event UnityAction myTankDiedEvent;
    public static event UnityAction myTankResetEvent;
    public static event UnityAction<DamageScore, Vector2> damagedByMyTankEvent;

    public override bool isMyTank
    {
        get { return true; }
    }

    protected override void Start()
    {
        base.Start();
        UIHPView.instance.SetTargetTank(this);
        UIHPView.instance.Show();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        movementController.Move(UIJoystick.GetAxis());
    }

    public override void SetToInit()
    {
        base.SetToInit();
        // The base reset runs first, so listeners see full HP and a live tank.
        if (myTankResetEvent != null)
        {
            myTankResetEvent();
        }
    }

    public override void DoDying()
    {
        base.DoDying();
        if (myTankDiedEvent != null)
        {
            myTankDiedEvent();
        }
    }

    public void ShowDamageScore(Tank damagedTank, int dmg, BulletInfo bInfo)
    {
        // Damage to my own team, or to myself, counts against me.
        bool isOwnSide = damagedTank == this || damagedTank.stateController.team == stateController.team;
        // Example: 50 damage to a teammate or to itself gives -50, and with no BulletInfo the
        // reason is Hit.
        DamageScore score = new DamageScore(bInfo == null ? "Hit" : bInfo.reason, isOwnSide ? -dmg : dmg);
        if (damagedByMyTankEvent != null)
        {
            damagedByMyTankEvent(score, damagedTank.GetPosition());
        }
    }
}
