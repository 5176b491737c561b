/*
 * Holds the tank that fired a shot; outside code sets it through SetShooterTank.
 */
using UnityEngine;

public class TankShot : MonoBehaviour
{
	public	Tank shooterTank {get; protected set;}

    public virtual void SetShooterTank(Tank tank)
    {
        this.shooterTank = tank;
    }
}
