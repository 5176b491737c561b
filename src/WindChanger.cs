/*
 * When this shot receives its shooter outside the dojo and that tank is locally controlled, a new
 * wind is chosen and synced over RPC. SetDirection turns the indicator to point along a given
 * wind.
 */
using UnityEngine;

public class WindChanger : TankShot
{
    [SerializeField]
    private Transform _windDirectionTF;

    public override void SetShooterTank(Tank tank)
    {
        base.SetShooterTank(tank);
        if (MapManager.isInDojo) return;

        if(tank.isInMyControl)
        {
            //new wind angle
            Vector2 wind = OnlineGameRoundController.ChangeWind();
            tank.tankRPC.SyncSetWindChangerAngle(wind);    
        }
    }

    public void SetDirection(Vector2 wind)
    {
        // Atan2(y, x) gives the angle from the +x axis, so a wind of (0, 1) rotates the indicator
        // to 90 degrees.
        _windDirectionTF.localRotation = Quaternion.Euler(0,0, Mathf.Atan2(wind.y, wind.x)*Mathf.Rad2Deg);
    }
}
